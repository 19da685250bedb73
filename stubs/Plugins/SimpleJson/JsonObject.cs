// Stand-in for SimpleJson's JsonObject: a string-keyed dictionary whose ToString() is its JSON text.
using System;
using System.Collections.Generic;

namespace SimpleJson
{
    [Serializable]
    public class JsonObject : Dictionary<string, object>
    {
        public override string ToString()
        {
            return SimpleJson.SerializeObject(this);
        }
    }
}
