// Stand-in for SimpleJson's JsonArray: a List<object> whose ToString() is its JSON text.
using System;
using System.Collections.Generic;

namespace SimpleJson
{
    [Serializable]
    public class JsonArray : List<object>
    {
        public override string ToString()
        {
            return SimpleJson.SerializeObject(this);
        }
    }
}
