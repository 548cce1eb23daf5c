// Stand-in for Unity's UNET (UnityEngine.Networking.NetworkSystem): the ready-made string message.
namespace UnityEngine.Networking.NetworkSystem
{
    public class StringMessage : MessageBase
    {
        public string value;

        public StringMessage() { }

        public StringMessage(string v) { value = v; }
    }
}
