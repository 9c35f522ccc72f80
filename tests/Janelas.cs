using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace pluginv3.Tests
{
    /// <summary>
    /// Runs a call that may show MessageBoxes (under Xvfb) and closes each one, as a user clicking OK
    /// would; returns how many were shown.
    /// </summary>
    public static class Janelas
    {
        public static int Fechando(Action acao)
        {
            return Textos(acao).Count;
        }

        /// <summary>The texts of the MessageBoxes the call showed, each closed with OK.</summary>
        public static List<string> Textos(Action acao)
        {
            var textos = new List<string>();
            bool fim = false;
            var vigia = new Thread(() =>
            {
                var fechadas = new HashSet<Form>();
                while (!Volatile.Read(ref fim))
                {
                    Thread.Sleep(50);
                    Form[] abertas;
                    try { abertas = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Cast<Form>(Application.OpenForms)); }
                    catch { continue; }
                    foreach (var f in abertas)
                    {
                        if (f == null || !f.IsHandleCreated || !fechadas.Add(f)) continue;
                        var campo = f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                        lock (textos) textos.Add(campo != null ? (string)campo.GetValue(f) : f.Text);
                        try { f.BeginInvoke(new Action(f.Close)); } catch { fechadas.Remove(f); }
                    }
                }
            }) { IsBackground = true };
            vigia.Start();
            try { acao(); }
            finally { Volatile.Write(ref fim, true); vigia.Join(); }
            return textos;
        }
    }
}
