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

            static Drawable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Drawable() {
            }
        }

        public class String {
            
            // aapt resource value: 0x7f030000
            public const int ApplicationName = 2130903040;

            static String() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private String() {
            }
        }
    }
}
#pragma warning restore 1591
