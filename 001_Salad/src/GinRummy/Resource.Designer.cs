#pragma warning disable 1591

namespace GinRummy {
    
    
    /// <summary>
    ///  Auto-generated class.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
    public class Resource {
        static Resource() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }

        public static void UpdateIdValues() {
        }

        public class Attribute {

            static Attribute() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Attribute() {
            }
        }
        
        public class Drawable {
            
            // aapt resource value: 0x7f020000
            public const int icon = 2130837504;
            
            // aapt resource value: 0x7f020001
            public const int picture_cards = 2130837505;
            
            // aapt resource value: 0x7f020002
            public const int picture_deck = 2130837506;
            
            // aapt resource value: 0x7f020003
            public const int picture_meld = 2130837507;
            
            // aapt resource value: 0x7f02001a
            public const int notification_icon = 2130837530;

            static Drawable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Drawable() {
            }
        }

        public class String {
            
            // aapt resource value: 0x7f030000
            public const int ApplicationName = 2130903040;
            
            // aapt resource value: 0x7f04001a
            public const int reminder_title = 2130968602;
            
            // aapt resource value: 0x7f04001c
            public const int reminder_message1 = 2130968604;
            
            // aapt resource value: 0x7f04001d
            public const int reminder_message2 = 2130968605;
            
            // aapt resource value: 0x7f04001e
            public const int reminder_message3 = 2130968606;

            static String() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private String() {
            }
        }
    }
}
#pragma warning restore 1591
