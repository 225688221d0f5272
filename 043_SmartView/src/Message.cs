using System;

namespace SmartView
{
    /// <summary>A message a client published on a channel: its event, data, sender and binary payload.</summary>
    public class Message
    {
        public Message(Channel channel, String eventName, Object data, Client from, byte[] payload)
        {
            Channel = channel;
            EventName = eventName;
            Data = data;
            From = from;
            Payload = payload;
        }

        public Channel Channel { get; }

        public String EventName { get; }

        public Object Data { get; }

        public Client From { get; }

        public byte[] Payload { get; }
    }
}
