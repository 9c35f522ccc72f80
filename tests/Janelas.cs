using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Testes
{
    /// <summary>
    /// Closes every MessageBox the library shows (under Xvfb), as a user clicking OK would, and keeps
    /// its text, so that no test waits on one.
    /// </summary>
    public static class Janelas
    {
        static readonly List<string> vistas = new List<string>();

        static Janelas()
        {
            new Thread(() =>
            {
                var fechadas = new HashSet<Form>();
                while (true)
                {
                    Thread.Sleep(50);
                    Form[] abertas;
                    try { abertas = Application.OpenForms.Cast<Form>().ToArray(); }
                    catch { continue; }
                    foreach (var f in abertas)
                    {
                        if (f == null || !f.IsHandleCreated || !fechadas.Add(f)) continue;
                        var campo = f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                        lock (vistas) vistas.Add(campo != null ? (string)campo.GetValue(f) : f.Text);
                        try { f.BeginInvoke(new Action(f.Close)); } catch { fechadas.Remove(f); }
                    }
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>The texts of the MessageBoxes the call showed.</summary>
        public static List<string> Textos(Action acao)
        {
            int antes;
            lock (vistas) antes = vistas.Count;
            acao();
            lock (vistas) return vistas.Skip(antes).ToList();
        }

        public static void Iniciar() { }
    }
}
