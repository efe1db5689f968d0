// Stand-in for the phone's android.widget.Toast: show() prints "[toast] <text>" and keeps the text.
using System;
using System.Collections.Generic;

namespace android.widget
{
    public class Toast
    {
        public const int LENGTH_LONG = 1;
        public static readonly List<string> shown = new List<string>();

        readonly string text;

        Toast(string text)
        {
            this.text = text;
        }

        public static Toast makeText(object context, string text, int duration)
        {
            return new Toast(text);
        }

        public void show()
        {
            shown.Add(text);
            Console.WriteLine("[toast] " + text);
        }
    }
}
