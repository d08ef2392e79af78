// Stand-in for the Android immersive-mode plug-in and its singleton base (SA.Pattern.Singleton): no device
// is reached; it prints the request.
using System;

namespace SA.Pattern
{
    public class Singleton<T> where T : new()
    {
        static T value;

        public static T instance
        {
            get { return value == null ? (value = new T()) : value; }
        }
    }
}

public class ImmersiveMode
{
    public void EnableImmersiveMode() { Console.WriteLine("immersive mode on"); }
}
