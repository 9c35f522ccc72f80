// Stand-in for Microsoft SQL Server: reads T-SQL batches and rewrites each statement for PostgreSQL,
// keeping what SQL Server would do with it.
using System.Globalization;
using System.Text;

namespace SqlServerStub;

enum TT { Palavra, Var, SysVar, Texto, Numero, Simbolo }

class Tk
{
    public TT T;
    public string V;
    public bool Delimitado;
    public Tk(TT t, string v, bool delimitado = false) { T = t; V = v; Delimitado = delimitado; }
    public bool E(string palavra) => T == TT.Palavra && !Delimitado && string.Equals(V, palavra, StringComparison.OrdinalIgnoreCase);
    public bool S(string simbolo) => T == TT.Simbolo && V == simbolo;
    public override string ToString() => V;
}

abstract class Instrucao { }
class Simples : Instrucao { public List<Tk> Tokens; }
class Bloco : Instrucao { public List<Instrucao> Itens; }
class Se : Instrucao { public List<Tk> Condicao; public Instrucao Entao, Senao; }
class Enquanto : Instrucao { public List<Tk> Condicao; public Instrucao Corpo; }

static class Lexico
{
    public static List<Tk> Tokens(string sql)
    {
        var r = new List<Tk>();
        int i = 0, n = sql.Length;
        while (i < n)
        {
            char c = sql[i];
            if (char.IsWhiteSpace(c)) { i++; continue; }
            if (c == '-' && i + 1 < n && sql[i + 1] == '-') { while (i < n && sql[i] != '\n') i++; continue; }
            if (c == '/' && i + 1 < n && sql[i + 1] == '*') { int f = sql.IndexOf("*/", i + 2); i = f < 0 ? n : f + 2; continue; }
            if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < n && sql[i + 1] == '\''))
            {
                if (c != '\'') i++;
                var sb = new StringBuilder();
                i++;
                while (i < n)
                {
                    if (sql[i] == '\'') { if (i + 1 < n && sql[i + 1] == '\'') { sb.Append('\''); i += 2; continue; } i++; break; }
                    sb.Append(sql[i++]);
                }
                r.Add(new Tk(TT.Texto, sb.ToString()));
                continue;
            }
            if (c == '[' || c == '"')
            {
                char fecha = c == '[' ? ']' : '"';
                int f = sql.IndexOf(fecha, i + 1);
                if (f < 0) f = n;
                r.Add(new Tk(TT.Palavra, sql.Substring(i + 1, f - i - 1), true));
                i = f + 1;
                continue;
            }
            if (c == '@')
            {
                int j = i + 1;
                bool sys = j < n && sql[j] == '@';
                if (sys) j++;
                int ini = j;
                while (j < n && (char.IsLetterOrDigit(sql[j]) || sql[j] == '_' || sql[j] == '#' || sql[j] == '$' || sql[j] == '@')) j++;
                r.Add(new Tk(sys ? TT.SysVar : TT.Var, sql.Substring(ini, j - ini)));
                i = j;
                continue;
            }
            if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(sql[i + 1])))
            {
                int j = i;
                if (c == '0' && j + 1 < n && (sql[j + 1] == 'x' || sql[j + 1] == 'X'))
                {
                    j += 2;
                    while (j < n && Uri.IsHexDigit(sql[j])) j++;
                    r.Add(new Tk(TT.Numero, "'\\x" + sql.Substring(i + 2, j - i - 2) + "'::bytea"));
                    i = j;
                    continue;
                }
                while (j < n && (char.IsDigit(sql[j]) || sql[j] == '.')) j++;
                if (j < n && (sql[j] == 'e' || sql[j] == 'E') && j + 1 < n && (char.IsDigit(sql[j + 1]) || sql[j + 1] == '-' || sql[j + 1] == '+'))
                {
                    j += 2;
                    while (j < n && char.IsDigit(sql[j])) j++;
                }
                r.Add(new Tk(TT.Numero, sql.Substring(i, j - i)));
                i = j;
                continue;
            }
            if (char.IsLetter(c) || c == '_' || c == '#')
            {
                int j = i + 1;
                while (j < n && (char.IsLetterOrDigit(sql[j]) || sql[j] == '_' || sql[j] == '$' || sql[j] == '#')) j++;
                r.Add(new Tk(TT.Palavra, sql.Substring(i, j - i)));
                i = j;
                continue;
            }
            string dois = i + 1 < n ? sql.Substring(i, 2) : "";
            if (dois is "<>" or "!=" or "<=" or ">=" or "!<" or "!>" or "::" or "||")
            {
                r.Add(new Tk(TT.Simbolo, dois == "!<" ? ">=" : dois == "!>" ? "<=" : dois));
                i += 2;
                continue;
            }
            r.Add(new Tk(TT.Simbolo, c.ToString()));
            i++;
        }
        return r;
    }
}

/// <summary>Splits a token list into statements, with IF/ELSE, WHILE and BEGIN...END.</summary>
class Analisador
{
    readonly List<Tk> t;
    int p;
    static readonly HashSet<string> Inicios = new(StringComparer.OrdinalIgnoreCase)
    {
        "SELECT", "INSERT", "UPDATE", "DELETE", "CREATE", "ALTER", "DROP", "IF", "ELSE", "BEGIN", "END",
        "DECLARE", "SET", "EXEC", "EXECUTE", "WHILE", "RETURN", "TRUNCATE", "PRINT", "USE", "RECONFIGURE",
        "COMMIT", "ROLLBACK", "GO"
    };

    public Analisador(List<Tk> tokens) { t = tokens; }

    public static List<Instrucao> Analisar(List<Tk> tokens)
    {
        var a = new Analisador(tokens);
        var r = a.Lista(false);
        return r;
    }

    List<Instrucao> Lista(bool ateEnd)
    {
        var r = new List<Instrucao>();
        while (p < t.Count)
        {
            if (t[p].S(";")) { p++; continue; }
            if (ateEnd && t[p].E("END")) return r;
            if (t[p].E("GO")) { p++; continue; }
            r.Add(Uma());
        }
        return r;
    }

    Instrucao Uma()
    {
        var tk = t[p];
        if (tk.E("IF") || tk.E("WHILE"))
        {
            p++;
            var cond = Trecho(null, true);
            var corpo = Uma();
            while (p < t.Count && t[p].S(";")) p++;
            if (tk.E("WHILE")) return new Enquanto { Condicao = cond, Corpo = corpo };
            Instrucao senao = null;
            if (p < t.Count && t[p].E("ELSE")) { p++; senao = Uma(); }
            return new Se { Condicao = cond, Entao = corpo, Senao = senao };
        }
        if (tk.E("BEGIN") && !(p + 1 < t.Count && (t[p + 1].E("TRAN") || t[p + 1].E("TRANSACTION"))))
        {
            p++;
            var itens = Lista(true);
            if (p < t.Count) p++;
            return new Bloco { Itens = itens };
        }
        if (tk.E("CREATE") && p + 1 < t.Count && (t[p + 1].E("FUNCTION") || t[p + 1].E("PROCEDURE") || t[p + 1].E("TRIGGER") || t[p + 1].E("VIEW")))
        {
            var resto = t.GetRange(p, t.Count - p);
            p = t.Count;
            return new Simples { Tokens = resto };
        }
        var primeira = t[p];
        var toks = new List<Tk> { primeira };
        p++;
        toks.AddRange(Trecho(primeira, false));
        return new Simples { Tokens = toks };
    }

    /// <summary>Tokens up to the start of the next statement at depth 0.</summary>
    List<Tk> Trecho(Tk primeira, bool condicao)
    {
        var r = new List<Tk>();
        int prof = 0, casos = 0;
        bool valores = false;
        string tipo = primeira?.V.ToUpperInvariant();
        while (p < t.Count)
        {
            var tk = t[p];
            if (prof == 0)
            {
                if (tk.S(";")) break;
                if (tk.T == TT.Palavra && !tk.Delimitado && Inicios.Contains(tk.V) && !Continua(tk, r, tipo, casos, valores, condicao))
                    break;
            }
            if (tk.S("(")) prof++;
            else if (tk.S(")")) prof--;
            else if (tk.E("CASE")) casos++;
            else if (tk.E("END") && casos > 0) casos--;
            else if (tk.E("VALUES")) valores = true;
            r.Add(tk);
            p++;
        }
        return r;
    }

    static bool Continua(Tk tk, List<Tk> antes, string tipo, int casos, bool valores, bool condicao)
    {
        var ant = antes.Count > 0 ? antes[^1] : null;
        string v = tk.V.ToUpperInvariant();
        if ((v == "END" || v == "ELSE") && casos > 0) return true;
        if (condicao) return false;
        switch (v)
        {
            case "SELECT":
                if (ant != null && (ant.E("UNION") || ant.E("ALL") || ant.E("EXCEPT") || ant.E("INTERSECT"))) return true;
                return tipo == "INSERT" && !valores;
            case "SET": return tipo == "UPDATE";
            case "UPDATE": case "DELETE": return ant != null && ant.E("ON");
            case "ALTER": case "DROP": return tipo == "ALTER";
            case "EXEC": case "EXECUTE": return tipo == "INSERT";
            case "IF": return tipo == "DROP" || tipo == "CREATE";
            default: return false;
        }
    }
}

/// <summary>Rewrites one T-SQL statement (as tokens) for PostgreSQL.</summary>
class Tradutor
{
    /// <summary>Spelling of every identifier seen, so that result columns keep SQL Server's names.</summary>
    public static readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> Grafias = new(StringComparer.OrdinalIgnoreCase);

    readonly Func<string, object> valorVar;
    readonly bool varsComoNomes;

    public Tradutor(Func<string, object> valorVar, bool varsComoNomes = false)
    {
        this.valorVar = valorVar;
        this.varsComoNomes = varsComoNomes;
    }

    static readonly Dictionary<string, string> Tipos = new(StringComparer.OrdinalIgnoreCase)
    {
        ["varchar"] = "citext", ["nvarchar"] = "citext", ["char"] = "citext", ["nchar"] = "citext",
        ["text"] = "citext", ["ntext"] = "citext", ["sysname"] = "citext", ["xml"] = "citext",
        ["datetime"] = "timestamp", ["smalldatetime"] = "timestamp", ["datetime2"] = "timestamp", ["date"] = "timestamp",
        ["bit"] = "boolean", ["tinyint"] = "smallint", ["money"] = "numeric(19,4)", ["smallmoney"] = "numeric(10,4)",
        ["float"] = "double precision", ["image"] = "bytea", ["varbinary"] = "bytea", ["binary"] = "bytea",
        ["uniqueidentifier"] = "uuid", ["int"] = "integer", ["integer"] = "integer", ["smallint"] = "smallint",
        ["bigint"] = "bigint", ["decimal"] = "numeric", ["numeric"] = "numeric", ["real"] = "real", ["time"] = "time",
    };

    public static bool EhTipo(Tk tk) => tk.T == TT.Palavra && Tipos.ContainsKey(tk.V);

    /// <summary>Replaces the type at t[i] (and its length in parentheses) by PostgreSQL's; returns the index after it.</summary>
    static int TrocarTipo(List<Tk> t, int i)
    {
        var nome = t[i].V;
        var novo = Tipos[nome];
        int fim = i + 1;
        string args = "";
        if (fim < t.Count && t[fim].S("("))
        {
            int f = Fechar(t, fim);
            var dentro = t.GetRange(fim + 1, f - fim - 1);
            if (novo == "numeric" || novo == "time") args = "(" + string.Join("", dentro.Select(x => x.V)) + ")";
            fim = f + 1;
        }
        t.RemoveRange(i, fim - i);
        t.Insert(i, new Tk(TT.Palavra, novo + args, false));
        return i + 1;
    }

    public static int Fechar(List<Tk> t, int abre)
    {
        int prof = 0;
        for (int i = abre; i < t.Count; i++)
        {
            if (t[i].S("(")) prof++;
            else if (t[i].S(")")) { prof--; if (prof == 0) return i; }
        }
        return t.Count - 1;
    }

    /// <summary>The arguments between the parentheses at abre and fecha.</summary>
    static List<List<Tk>> Argumentos(List<Tk> t, int abre, int fecha) => Dividir(t.GetRange(abre + 1, fecha - abre - 1));

    /// <summary>Splits tokens at the commas of depth 0.</summary>
    public static List<List<Tk>> Dividir(List<Tk> t)
    {
        var r = new List<List<Tk>> { new() };
        int prof = 0;
        foreach (var tk in t)
        {
            if (tk.S("(")) prof++;
            else if (tk.S(")")) prof--;
            if (prof == 0 && tk.S(",")) { r.Add(new()); continue; }
            r[^1].Add(tk);
        }
        return r;
    }

    public string Traduzir(List<Tk> original)
    {
        var t = new List<Tk>(original);
        foreach (var tk in t)
            if (tk.T == TT.Palavra && !Grafias.ContainsKey(tk.V) && tk.V.Any(char.IsUpper)) Grafias[tk.V] = tk.V;

        // dbo. and database.. prefixes
        for (int i = 0; i + 1 < t.Count; i++)
        {
            if (t[i].T == TT.Palavra && t[i + 1].S(".") && (t[i].V.Equals("dbo", StringComparison.OrdinalIgnoreCase)))
            { t.RemoveRange(i, 2); i--; }
            else if (t[i].T == TT.Palavra && i + 2 < t.Count && t[i + 1].S(".") && t[i + 2].S("."))
            { t.RemoveRange(i, 3); i--; }
        }

        bool ddl = t.Count > 1 && (t[0].E("CREATE") || t[0].E("ALTER")) && t[1].E("TABLE");
        if (ddl) Ddl(t);

        for (int i = 0; i < t.Count; i++)
        {
            var tk = t[i];
            if (tk.E("CONVERT") && i + 1 < t.Count && t[i + 1].S("("))
            {
                int f = Fechar(t, i + 1);
                var args = Argumentos(t, i + 1, f);
                var novo = new List<Tk> { new(TT.Palavra, "CAST"), new(TT.Simbolo, "(") };
                novo.AddRange(args[1]);
                novo.Add(new(TT.Palavra, "AS"));
                novo.AddRange(args[0]);
                novo.Add(new(TT.Simbolo, ")"));
                t.RemoveRange(i, f - i + 1);
                t.InsertRange(i, novo);
                tk = t[i];
            }
            if (tk.E("CAST") && i + 1 < t.Count && t[i + 1].S("("))
            {
                int f = Fechar(t, i + 1);
                int prof = 0;
                for (int j = i + 2; j < f; j++)
                {
                    if (t[j].S("(")) prof++;
                    else if (t[j].S(")")) prof--;
                    else if (prof == 0 && t[j].E("AS") && j + 1 < f && EhTipo(t[j + 1]))
                    {
                        if (Tipos[t[j + 1].V] is "integer" or "smallint" or "bigint")
                        {
                            // whole numbers: '' is 0 and decimals are cut, as in SQL Server
                            t.Insert(j, new Tk(TT.Simbolo, ")"));
                            t.Insert(i + 2, new Tk(TT.Palavra, "tds_trunc"));
                            t.Insert(i + 3, new Tk(TT.Simbolo, "("));
                            j += 3;
                        }
                        TrocarTipo(t, j + 1);
                        break;
                    }
                }
            }
            if (tk.E("TOP") && i > 0)
            {
                int fim = i + 1;
                List<Tk> n;
                if (t[fim].S("(")) { int f = Fechar(t, fim); n = t.GetRange(fim, f - fim + 1); fim = f + 1; }
                else { n = new List<Tk> { t[fim] }; fim++; }
                if (fim < t.Count && t[fim].E("PERCENT")) fim++;
                t.RemoveRange(i, fim - i);
                int prof = 0, k = i;
                for (; k < t.Count; k++)
                {
                    if (t[k].S("(")) prof++;
                    else if (t[k].S(")")) { if (prof == 0) break; prof--; }
                    else if (prof == 0 && (t[k].E("UNION") || t[k].S(";"))) break;
                }
                var lim = new List<Tk> { new(TT.Palavra, "LIMIT") };
                lim.AddRange(n);
                t.InsertRange(k, lim);
            }
        }

        var sb = new StringBuilder();
        for (int i = 0; i < t.Count; i++)
        {
            var tk = t[i];
            string s;
            bool colado = tk.S(".") || (i > 0 && t[i - 1].S("."));
            switch (tk.T)
            {
                case TT.Texto: s = "'" + tk.V.Replace("'", "''").Replace("\0", "") + "'"; break;
                case TT.Var:
                    if (varsComoNomes) { s = "v_" + tk.V.ToLowerInvariant(); break; }
                    s = Literal(valorVar(tk.V));
                    break;
                case TT.SysVar:
                    if (!tk.V.Equals("IDENTITY", StringComparison.OrdinalIgnoreCase))
                        throw new ErroSql(137, "Must declare the scalar variable \"@@" + tk.V + "\".");
                    s = "tds_identity()";
                    break;
                case TT.Palavra:
                    if (tk.Delimitado)
                        s = System.Text.RegularExpressions.Regex.IsMatch(tk.V, "^[A-Za-z_][A-Za-z0-9_]*$") ? tk.V : "\"" + tk.V.ToLowerInvariant() + "\"";
                    else if (tk.E("ISNULL") && i + 1 < t.Count && t[i + 1].S("(")) s = "COALESCE";
                    else if (tk.E("INFORMATION_SCHEMA") && i + 2 < t.Count && t[i + 1].S(".") && t[i + 2].E("TABLES")) { s = "tds_tables"; i += 2; }
                    else if (tk.V.StartsWith("#")) s = "tds_tmp_" + tk.V.TrimStart('#');
                    else s = tk.V;
                    break;
                default: s = tk.V; break;
            }
            if (sb.Length > 0 && !colado) sb.Append(' ');
            sb.Append(s);
        }
        return sb.ToString();
    }

    void Ddl(List<Tk> t)
    {
        bool alter = t[0].E("ALTER");
        for (int i = 2; i < t.Count; i++)
        {
            var tk = t[i];
            if (tk.E("COLLATE")) { t.RemoveRange(i, 2); i--; continue; }
            if (tk.E("CLUSTERED") || tk.E("NONCLUSTERED") || tk.E("ASC") || tk.E("DESC")) { t.RemoveAt(i); i--; continue; }
            if (tk.E("ON") && i + 1 < t.Count && t[i + 1].E("PRIMARY") && !(i + 2 < t.Count && t[i + 2].E("KEY")))
            { t.RemoveRange(i, 2); i--; continue; }
            if (tk.T == TT.Palavra && tk.Delimitado && tk.V.Equals("PRIMARY", StringComparison.OrdinalIgnoreCase) && i > 0 && t[i - 1].E("ON"))
            { t.RemoveRange(i - 1, 2); i -= 2; continue; }
            if (tk.E("WITH") && i + 1 < t.Count && t[i + 1].S("("))
            { int f = Fechar(t, i + 1); t.RemoveRange(i, f - i + 1); i--; continue; }
            if (tk.E("IDENTITY"))
            {
                string ini = "1", inc = "1";
                int fim = i + 1;
                if (fim < t.Count && t[fim].S("("))
                {
                    int f = Fechar(t, fim);
                    var args = Argumentos(t, fim, f);
                    ini = string.Join("", args[0].Select(x => x.V));
                    if (args.Count > 1) inc = string.Join("", args[1].Select(x => x.V));
                    fim = f + 1;
                }
                t.RemoveRange(i, fim - i);
                t.Insert(i, new Tk(TT.Palavra, "GENERATED BY DEFAULT AS IDENTITY (START WITH " + ini + " INCREMENT BY " + inc + ")"));
                continue;
            }
            if (EhTipo(tk) && i > 0 && (t[i - 1].T == TT.Palavra) && !t[i - 1].E("TABLE") && !t[i - 1].E("ADD") && !t[i - 1].E("COLUMN")
                && !t[i - 1].E("CONSTRAINT"))
            { TrocarTipo(t, i); continue; }
        }
        if (alter)
        {
            // ALTER TABLE t ADD a ..., b ...  ->  ADD a ..., ADD b ...
            int add = t.FindIndex(x => x.E("ADD"));
            if (add > 0)
            {
                int prof = 0;
                for (int i = add + 1; i < t.Count; i++)
                {
                    if (t[i].S("(")) prof++;
                    else if (t[i].S(")")) prof--;
                    else if (prof == 0 && t[i].S(",") && i + 1 < t.Count) { t.Insert(i + 1, new Tk(TT.Palavra, "ADD")); i++; }
                    else if (prof == 0 && t[i].S(",")) { t.RemoveAt(i); i--; }
                }
            }
            int alt = t.FindIndex(2, x => x.E("ALTER"));
            if (alt > 0 && alt + 2 < t.Count && t[alt + 1].E("COLUMN"))
            {
                t.Insert(alt + 3, new Tk(TT.Palavra, "TYPE"));
                int nul = t.FindIndex(alt, x => x.E("NULL"));
                if (nul > 0) { if (t[nul - 1].E("NOT")) { t.RemoveRange(nul - 1, 2); } else t.RemoveAt(nul); }
            }
        }
    }

    public static string Literal(object v)
    {
        switch (v)
        {
            case null: case DBNull: return "NULL";
            case string s: return "'" + s.Replace("'", "''").Replace("\0", "") + "'";
            case bool b: return b ? "1" : "0";
            case DateTime d: return "TIMESTAMP '" + d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "'";
            case TimeSpan ts: return "TIME '" + ts.ToString("c", CultureInfo.InvariantCulture) + "'";
            case byte[] bytes: return "'\\x" + Convert.ToHexString(bytes) + "'::bytea";
            case Guid g: return "'" + g + "'::uuid";
            case decimal m: return m < 0 ? "(" + m.ToString(CultureInfo.InvariantCulture) + ")" : m.ToString(CultureInfo.InvariantCulture);
            case double f: return "CAST(" + f.ToString("R", CultureInfo.InvariantCulture) + " AS double precision)";
            case float f: return "CAST(" + f.ToString("R", CultureInfo.InvariantCulture) + " AS real)";
            default:
                var texto = Convert.ToString(v, CultureInfo.InvariantCulture);
                return texto.StartsWith("-") ? "(" + texto + ")" : texto;
        }
    }

    /// <summary>CREATE FUNCTION in T-SQL as a PL/pgSQL function.</summary>
    public string Funcao(List<Tk> t)
    {
        int i = 2;
        var nome = new StringBuilder();
        while (i < t.Count && !t[i].S("("))
        {
            if (!(t[i].T == TT.Palavra && t[i].V.Equals("dbo", StringComparison.OrdinalIgnoreCase) && i + 1 < t.Count && t[i + 1].S(".")) && !(t[i].S(".") && nome.Length == 0))
                nome.Append(t[i].V);
            i++;
        }
        int f = Fechar(t, i);
        var parametros = new List<string>();
        foreach (var arg in Argumentos(t, i, f))
        {
            if (arg.Count == 0) continue;
            var tipoToks = arg.Skip(1).ToList();
            if (tipoToks.Count > 0 && tipoToks[0].E("AS")) tipoToks.RemoveAt(0);
            if (EhTipo(tipoToks[0])) TrocarTipo(tipoToks, 0);
            parametros.Add("v_" + arg[0].V.ToLowerInvariant() + " " + string.Join(" ", tipoToks.Select(x => x.V)));
        }
        i = f + 1;
        if (t[i].E("RETURNS")) i++;
        var retorno = new List<Tk> { t[i] };
        int j = i + 1;
        if (j < t.Count && t[j].S("(")) { int g = Fechar(t, j); retorno.AddRange(t.GetRange(j, g - j + 1)); j = g + 1; }
        if (EhTipo(retorno[0])) TrocarTipo(retorno, 0);
        if (t[j].E("AS")) j++;
        var corpo = Analisador.Analisar(t.GetRange(j, t.Count - j));
        var decl = new StringBuilder();
        var sb = new StringBuilder();
        var corpoTradutor = new Tradutor(valorVar, true);
        foreach (var c in corpo) corpoTradutor.Plpgsql(c, decl, sb);
        return "CREATE OR REPLACE FUNCTION " + nome + "(" + string.Join(", ", parametros) + ") RETURNS " + retorno[0].V +
               " LANGUAGE plpgsql AS $tds$ DECLARE " + decl + " BEGIN " + sb + " END $tds$";
    }

    void Plpgsql(Instrucao ins, StringBuilder decl, StringBuilder sb)
    {
        switch (ins)
        {
            case Bloco b: foreach (var x in b.Itens) Plpgsql(x, decl, sb); break;
            case Se s:
                sb.Append(" IF " + Traduzir(s.Condicao) + " THEN ");
                Plpgsql(s.Entao, decl, sb);
                if (s.Senao != null) { sb.Append(" ELSE "); Plpgsql(s.Senao, decl, sb); }
                sb.Append(" END IF;");
                break;
            case Enquanto w:
                sb.Append(" WHILE " + Traduzir(w.Condicao) + " LOOP ");
                Plpgsql(w.Corpo, decl, sb);
                sb.Append(" END LOOP;");
                break;
            case Simples x:
                var t = x.Tokens;
                if (t[0].E("DECLARE"))
                {
                    foreach (var itens in Dividir(t.GetRange(1, t.Count - 1)))
                    {
                        if (itens.Count < 2) continue;
                        int eq = itens.FindIndex(k => k.S("="));
                        var tipo = itens.GetRange(1, (eq < 0 ? itens.Count : eq) - 1);
                        if (tipo[0].E("AS")) tipo.RemoveAt(0);
                        if (EhTipo(tipo[0])) TrocarTipo(tipo, 0);
                        decl.Append("v_" + itens[0].V.ToLowerInvariant() + " " + string.Join(" ", tipo.Select(k => k.V)) + ";");
                        if (eq > 0) sb.Append(" v_" + itens[0].V.ToLowerInvariant() + " := " + Traduzir(itens.GetRange(eq + 1, itens.Count - eq - 1)) + ";");
                    }
                }
                else if (t[0].E("SET") && t.Count > 2 && t[1].T == TT.Var)
                    sb.Append(" v_" + t[1].V.ToLowerInvariant() + " := " + Traduzir(t.GetRange(3, t.Count - 3)) + ";");
                else if (t[0].E("RETURN"))
                    sb.Append(" RETURN " + Traduzir(t.GetRange(1, t.Count - 1)) + ";");
                else
                    sb.Append(" " + Traduzir(t) + ";");
                break;
        }
    }
}
