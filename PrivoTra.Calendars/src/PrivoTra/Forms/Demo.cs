/*
 * Shows a DemoForm modally and disposes it afterwards, but only when wait is false; a true wait
 * returns at once.
 */
using System;
using System.Windows.Forms;

namespace PrivoTra.Forms {
    public sealed class Demo {
        private Demo() {
        }

        public static void Show(Boolean wait) {
            if (wait && DemoForm.showed)
                return;
            if (wait)
                return;

            using (DemoForm frm = new DemoForm(wait))
                frm.ShowDialog();
        }
    }
}
