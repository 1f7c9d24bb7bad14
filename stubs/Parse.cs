// Stand-in for the Parse SDK: no backend is reached; the users signed up are kept here, with their fields.
// A test may set offline, and a signup then fails as it would without a connection.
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
        public static bool offline;
        Dictionary<string, object> fields = new Dictionary<string, object>();

        public string Username { get; set; }
        public string Password { get; set; }

        public object this[string key] { get { return fields[key]; } set { fields[key] = value; } }

        public Task SignUpAsync()
        {
            if (offline) return Task.FromException(new System.Net.Http.HttpRequestException("Parse: no connection"));
            signedUp.Add(this);
            Debug.Log("Parse: signed up " + Username + " (" + string.Join(", ", fields.Select(f => f.Key + "=" + f.Value)) + ")");
            return Task.CompletedTask;
        }
    }
}
