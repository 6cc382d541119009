/*
 * Holds the game's serialized state for cloud saves. Prepare captures the current state as a
 * string and returns null when serialization yields null. Pack and Unpack store or read the object
 * in a holder's v2 slot. Load writes the state back into the game.
 */
namespace Salad
{
    public class CloudSettingsHolder
    {
        public CloudSettings v2;
    }

    public class CloudSettings
    {
        public int Id;
        public string GameSerializedData;

        public static CloudSettings Prepare()
        {
            string serialized = GameSerializationData.SerializeToString();
            if (serialized == null)
            {
                return null;
            }
            return new CloudSettings() { GameSerializedData = serialized };
        }

        public void Pack(CloudSettingsHolder holder)
        {
            holder.v2 = this;
        }

        public static CloudSettings Unpack(CloudSettingsHolder holder)
        {
            return holder.v2;
        }

        public void Load()
        {
            // A null or empty string is skipped, so loading an empty settings object leaves the
            // running game untouched.
            if (GameSerializedData != null && GameSerializedData.Length > 0)
            {
                GameSerializationData.DeserializeFromStringAndRestoreToGame(GameSerializedData);
            }
        }
    }
}
