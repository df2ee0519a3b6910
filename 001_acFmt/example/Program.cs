using System;
using System.Windows.Forms;
using MilaLio.Stdlib;

namespace acFmtExample
{
    /// <summary>
    /// Does the host program's part: prints the message format, shows IniParam, then prints the
    /// dialog's result and the format loaded again.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Tool.InitializeMilaLio();
            PrintFormat();
            using (acFmt.IniParam form = new acFmt.IniParam())
            {
                Console.WriteLine("DialogResult: " + form.ShowDialog());
            }
            PrintFormat();
        }

        static void PrintFormat()
        {
            int n = acFmt.acFmt.SendName.Length;
            string[] name = new string[n];
            int[] len = new int[n];
            double[] hosei = new double[n];
            acFmt.acFmt.dataGridView1_Load(name);
            acFmt.acFmt.dataGridView1_Load(len);
            acFmt.acFmt.dataGridView1_Load(hosei);
            for (int i = 0; i < n; i++)
            {
                Console.WriteLine("{0}\t{1}\t{2}", name[i], len[i], hosei[i]);
            }
        }
    }
}
