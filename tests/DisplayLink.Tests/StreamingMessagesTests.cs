/*
 * Round-trips every concrete MessageBase subtype through a protobuf stream that holds
 * length-prefixed messages. MessageTypes finds the types by reflection, and SampleValue gives each
 * settable property a value that depends on its position. The theory writes that message and then
 * a known ActivatePoolMessage, reads both back, and checks the concrete type, MessageType and
 * every property. A separate fact checks how LengthsCompleted text becomes a number.
 */
using System;
using System.IO;
using System.Linq;
using LanviTia.StreamingScoreboard.CommonNetStd;
using ProtoBuf;
using Xunit;

namespace DisplayLink.Tests
{
    public class StreamingMessagesTests
    {
        public static TheoryData<Type> MessageTypes()
        {
            var data = new TheoryData<Type>();
            // Any new non-abstract subtype in MessageBase's assembly joins the theory
            // automatically, so it needs a parameterless constructor and only the property types
            // that SampleValue handles.
            foreach (var type in typeof(MessageBase).Assembly.GetTypes().Where(t => !t.IsAbstract && typeof(MessageBase).IsAssignableFrom(t))) data.Add(type);
            return data;
        }

        static object SampleValue(Type type, int seed)
        {
            // The seed keeps values distinct per property: the third property gets "v2" if it is a
            // string, or 3 if it is an int.
            if (type == typeof(string)) return "v" + seed;
            if (type == typeof(int)) return seed + 1;
            if (type == typeof(bool)) return true;
            if (type == typeof(double)) return seed + 0.5;
            // This takes the second value in Enum.GetValues order, so an enum with only one member
            // throws IndexOutOfRangeException.
            if (type.IsEnum) return Enum.GetValues(type).GetValue(1);
            throw new NotSupportedException(type.Name);
        }

        [Theory]
        [MemberData(nameof(MessageTypes))]
        public void EachMessageCrossesAStreamAsItsOwnTypeWithItsFields(Type type)
        {
            var message = (MessageBase)Activator.CreateInstance(type);
            var kind = message.MessageType;
            Assert.NotEqual(MessageType.None, kind);
            // Only properties with a public setter are filled, and MessageType is left alone
            // because it comes from the concrete type.
            var fields = type.GetProperties().Where(p => p.CanWrite && p.GetSetMethod() != null && p.Name != nameof(MessageBase.MessageType)).ToArray();
            for (int i = 0; i < fields.Length; i++) fields[i].SetValue(message, SampleValue(fields[i].PropertyType, i));

            var stream = new MemoryStream();
            Serializer.SerializeWithLengthPrefix<MessageBase>(stream, message, PrefixStyle.Base128);
            // The second message shows that reading the first consumes exactly its prefixed length
            // and leaves the stream positioned at the next message.
            Serializer.SerializeWithLengthPrefix<MessageBase>(stream, new ActivatePoolMessage(PoolIdentifier.Aquatics2, 1, true), PrefixStyle.Base128);
            stream.Position = 0;

            var read = Serializer.DeserializeWithLengthPrefix<MessageBase>(stream, PrefixStyle.Base128);
            Assert.IsType(type, read);
            Assert.Equal(kind, read.MessageType);
            foreach (var field in fields) Assert.Equal(field.GetValue(message), field.GetValue(read));
            var next = Assert.IsType<ActivatePoolMessage>(Serializer.DeserializeWithLengthPrefix<MessageBase>(stream, PrefixStyle.Base128));
            Assert.Equal((PoolIdentifier.Aquatics2, 1, true), (next.PoolId, next.TimerNumber, next.IsActive));
        }

        [Fact]
        public void LengthsCompletedTextGivesItsNumber()
        {
            var lane = new LaneDataMessage { LengthsCompleted = "12" };
            Assert.Equal(12, lane.LengthsCompletedNumber);
            lane.LengthsCompleted = "abc";
            // Text that is not numeric yields 0.
            Assert.Equal(0, lane.LengthsCompletedNumber);
        }
    }
}
