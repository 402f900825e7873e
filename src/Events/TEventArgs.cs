/*
 * Carries an event's sender, parameter name and typed value, with an optional message level and
 * channel.
 */
namespace GallaNix.Events
{
    public class TEventArgs<T>
    {
        public object Sender { get; set; }
        public string ParaName { get; set; }
        public T Value { get; set; }
        public MessageLevel Level { get; set; }
        public ushort Channel { get; set; }

        /// <summary>
        /// Leaves Level at its type's default and Channel at 0.
        /// </summary>
        public TEventArgs(object sender, string paraName, T value)
        {
            Sender = sender;
            ParaName = paraName;
            Value = value;
        }

        public TEventArgs(object sender, string paraName, T value, MessageLevel level, ushort channel)
        {
            Sender = sender;
            ParaName = paraName;
            Value = value;
            Level = level;
            Channel = channel;
        }
    }
}
