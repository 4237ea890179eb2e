// Stand-in for Unity's Android Java bridge, the device and the game's Java activity with its ad
// network. An ad prints "ad: <key>" and, as if watched to the end, the activity answers with
// ClosePanel(key) on the next frame; intents record what is set on them and startActivity prints one.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        /// <summary>What the rewarded video of ShowCoins answers: 1 watched, -1 no ad, 0 otherwise. Only tests change it.</summary>
        public static int ShowCoinsAnswer = 1;

        protected readonly string className;
        readonly object held;
        string action, type;
        readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            held = args.FirstOrDefault();
        }

        public void Call(string methodName, params object[] args)
        {
            if (methodName == "ShowToast")
            {
                Console.WriteLine("ad: " + args[0]);
                PlayerLoop.SendLater("ClosePanel", (string)args[0]);
            }
            else if (methodName == "startActivity")
                Console.WriteLine("startActivity: " + args[0]);
            else
                throw new NotSupportedException(className + "." + methodName);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            switch (methodName)
            {
                case "ShowCoins": return (T)(object)ShowCoinsAnswer;
                case "setAction": action = (string)args[0]; break;
                case "setType": type = (string)args[0]; break;
                case "putExtra": extras[(string)args[0]] = args[1]; break;
                default: throw new NotSupportedException(className + "." + methodName);
            }
            return (T)(object)this;
        }

        public override string ToString() => held != null ? held.ToString()
            : $"{className} action={action} type={type} " + string.Join(" ", extras.Select(e => $"{e.Key}={e.Value}"));
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        // currentActivity is the game's activity; the Intent constants give their names.
        public T GetStatic<T>(string fieldName) =>
            (T)(fieldName == "currentActivity" ? new AndroidJavaObject("activity") : (object)fieldName);

        // android.net.Uri.parse(s) holds s.
        public T CallStatic<T>(string methodName, params object[] args) => (T)(object)new AndroidJavaObject(className, args);
    }
}
