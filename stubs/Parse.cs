// Stand-in for the Parse SDK: no backend is reached; the users signed up are kept here, with their fields.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Parse
{
    public class ParseInitializeBehaviour : MonoBehaviour
    {
        public string applicationID = "";
        public string dotnetKey = "";
    }

    public class ParseUser
    {
        public static List<ParseUser> signedUp = new List<ParseUser>();
        Dictionary<string, object> fields = new Dictionary<string, object>();

        public string Username { get; set; }
        public string Password { get; set; }

        public object this[string key] { get { return fields[key]; } set { fields[key] = value; } }

        public Task SignUpAsync()
        {
            signedUp.Add(this);
            Debug.Log("Parse: signed up " + Username + " (" + string.Join(", ", fields.Select(f => f.Key + "=" + f.Value)) + ")");
            return Task.CompletedTask;
        }
    }
}
