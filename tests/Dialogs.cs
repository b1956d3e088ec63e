using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Tests
{
    // Answers, as a user would, the windows that open while an action runs: a timer on the same
    // thread hands each open form (but the given ones and Mono's page-progress box) to answer,
    // which closes it, and the names of the forms answered are returned.
    static class Dialogs
    {
        public static List<string> Answer(Action action, Action<Form> answer, params Form[] open)
        {
            var shown = new List<string>();
            var timer = new Timer { Interval = 700 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (f.GetType().Name == "PrintingDialog" || open.Contains(f)) continue;
                    shown.Add(f.GetType().Name);
                    answer(f);
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            return shown;
        }
    }
}
