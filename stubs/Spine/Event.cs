// Stand-in for Spine's runtime (Spine.Event and its data): an event fired by an animation, by name.
namespace Spine
{
    public class EventData
    {
        public string Name;

        public EventData(string name)
        {
            Name = name;
        }
    }

    public class Event
    {
        public readonly EventData Data;

        public Event(EventData data)
        {
            Data = data;
        }
    }
}
