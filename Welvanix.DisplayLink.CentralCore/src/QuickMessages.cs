/*
 * Holds the quick message slots and stores them on disk with BinaryFormatter. The public
 * constructor fills slots numbered 1 to 10, and Clone copies each message into a new list.
 * LoadFromFile limits deserialization to three known types through a private binder. When the file
 * is missing or unreadable it falls back to a fresh ten-slot list. Both disk methods create
 * StoredDataPath first but read or write fileName exactly as given.
 */
using Welvanix.DisplayLink.Interfaces.DataInput;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Welvanix.DisplayLink.CentralCore
{
    [Serializable]
    public class QuickMessages : List<QuickMessage>, ICloneable
    {

        public const string ActiveCacheFilename = "QuickMessages.cache";

        public QuickMessages()
        {
            // Slot numbers start at 1, so i = 0 gives slot 1 and i = 9 gives slot 10.
            for (int i = 0; i < 10; ++i)
                this.Add(new QuickMessage(i+1));
        }



        /// <summary>
        /// The parameter is never read; it only gives a signature that skips the ten default slots,
        /// so Clone does not end up with them plus the copies.
        /// </summary>
        private QuickMessages(bool makeNew)
        {
            // makes an empty QuickMessages object, for cloning
        }



        public object Clone()
        {
            QuickMessages clone = new QuickMessages(false);

            foreach (QuickMessage qm in this)
            {
                // Each message is copied, so editing a clone's messages leaves the original's
                // unchanged.
                clone.Add(qm.Clone() as QuickMessage);
            }

            return clone;
        }

        public static void SaveDataToDisk(QuickMessages qms, string fileName)
        {
            if (!Directory.Exists(StaticData.StoredDataPath))
            {
                Directory.CreateDirectory(StaticData.StoredDataPath);
            }

            BinaryFormatter serializer = new BinaryFormatter();
            // FileMode.Create truncates any existing file, and FileShare.None blocks other opens
            // while writing.
            using (Stream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                serializer.Serialize(stream, qms);
            }
        }

        public static QuickMessages LoadFromFile(string fileName)
        {
            if (!Directory.Exists(StaticData.StoredDataPath))
            {
                Directory.CreateDirectory(StaticData.StoredDataPath);
            }

            if (File.Exists(fileName))
            {
                BinaryFormatter serializer = new BinaryFormatter();
                serializer.Binder = new QuickMessagesBinder();
                using (Stream stream = File.OpenRead(fileName))
                {
                    try
                    {
                        // If the stream's root object is an allowed type other than QuickMessages,
                        // the `as` cast yields null rather than the default list.
                        return serializer.Deserialize(stream) as QuickMessages;
                    }
                    catch (Exception)
                    {
                        // Any failure here, including the binder's SerializationException, yields
                        // a fresh ten-slot list.
                        return new QuickMessages();
                    }
                }
            }

            return new QuickMessages();
        }

        private sealed class QuickMessagesBinder : SerializationBinder
        {
            /// <summary>
            /// Matches on full type name only and ignores assemblyName. QuickMessage[] is allowed
            /// because List&lt;T&gt; stores its items in an array of that type; any other type
            /// throws.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(QuickMessages).FullName)
                    return typeof(QuickMessages);
                if (typeName == typeof(QuickMessage).FullName)
                    return typeof(QuickMessage);
                if (typeName == typeof(QuickMessage[]).FullName)
                    return typeof(QuickMessage[]);

                throw new SerializationException("Unexpected type in quick message cache: " + typeName);
            }
        }
    }

    [Serializable]
    public class QuickMessage : ICloneable
    {
        public string MessageText;
        public bool Scroll;
        public bool Blink;
        public int Slot;

        /// <summary>
        /// MessageText starts as an empty string, and Scroll and Blink start false.
        /// </summary>
        public QuickMessage(int slot)
        {
            this.MessageText = "";
            this.Slot = slot;
        }

        public object Clone()
        {
            // A shallow copy is enough here, because the fields are a string, which is immutable,
            // and value types.
            return this.MemberwiseClone();
        }
    }
}
