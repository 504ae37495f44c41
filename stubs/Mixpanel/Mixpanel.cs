// Stand-in for the Mixpanel SDK (mixpanel): prints each tracked event with its properties to stdout.
using System;
using System.Collections.Generic;
using System.Linq;

namespace mixpanel
{
    public class Value
    {
        readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        public object this[string key]
        {
            set { _properties[key] = value; }
        }

        public override string ToString()
        {
            return string.Join(" ", _properties.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Mixpanel
    {
        public static void Track(string eventName, Value properties)
        {
            Console.WriteLine("[analytics] " + eventName + " " + properties);
        }
    }
}
