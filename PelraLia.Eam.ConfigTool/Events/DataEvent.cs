/*
 * Base for messages that carry a single value, set once when the message is built.
 */
namespace PelraLia.Eam.ConfigTool.Events
{
    public abstract class DataEvent<T>
    {
        public T Data { get; private set; }

        public DataEvent(T data)
        {
            Data = data;
        }
    }
}
