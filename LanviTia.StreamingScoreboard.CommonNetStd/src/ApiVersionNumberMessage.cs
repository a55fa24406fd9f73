using ProtoBuf;

namespace LanviTia.StreamingScoreboard.CommonNetStd
{
    /// <summary>
    /// The first message a server sends to a client that connects: the version of this contract.
    /// </summary>
    [ProtoContract]
    public class ApiVersionNumberMessage : MessageBase
    {
        public ApiVersionNumberMessage()
        {
            MessageType = MessageType.ApiVersionNumberMessage;
        }

        [ProtoMember(1)]
        public string VersionNumber { get; set; }
    }
}
