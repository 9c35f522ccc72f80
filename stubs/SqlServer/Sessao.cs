// Stand-in for Microsoft SQL Server: one client connection. Logs in to a catalogue (a PostgreSQL
// database), runs SQL batches and sp_executesql calls, and keeps the transaction the client begins.
using System.Net.Sockets;
using System.Text;
using Npgsql;

namespace SqlServerStub;

class ErroSql : Exception
{
    public int Numero;
    public ErroSql(int numero, string msg) : base(msg) { Numero = numero; }
}

class Sessao
{
    readonly Canal canal;
    readonly Servidor servidor;
    NpgsqlConnection pg;
    NpgsqlTransaction tx;
    long idTransacao;
    string catalogo = "master";
    Dictionary<string, object> parametros = new(StringComparer.OrdinalIgnoreCase);
    readonly Dictionary<string, object> variaveis = new(StringComparer.OrdinalIgnoreCase);

    public Sessao(TcpClient cliente, Servidor servidor)
    {
        canal = new Canal(cliente.GetStream());
        this.servidor = servidor;
    }

    public void Rodar()
    {
        try
        {
            while (true)
            {
                var msg = canal.Ler();
                var r = new Resposta();
                if ((msg.Status & 0x18) != 0) Reiniciar(r);
                switch (msg.Tipo)
                {
                    case 0x12: canal.Enviar(0x04, PreLogin()); continue;
                    case 0x10: Login(msg.Corpo, r); break;
                    case 0x01:
                        {
                            var l = new Leitor(msg.Corpo);
                            l.PularCabecalhos();
                            var sql = Encoding.Unicode.GetString(msg.Corpo, l.Pos, msg.Corpo.Length - l.Pos);
                            parametros = new(StringComparer.OrdinalIgnoreCase);
                            Lote(sql, r, false);
                            break;
                        }
                    case 0x03: Rpc(msg.Corpo, r); break;
                    case 0x0E: Transacao(msg.Corpo, r); break;
                    case 0x06: r.Done(Resposta.Atencao, 0, 0); break;
                    default: r.Erro(50000, 16, "Pedido TDS 0x" + msg.Tipo.ToString("X2") + " não suportado"); r.Done(Resposta.ComErro, 0, 0); break;
                }
                canal.Enviar(0x04, r.Bytes);
            }
        }
        catch (EndOfStreamException) { }
        catch (IOException) { }
        catch (Exception e) { Console.Error.WriteLine("sessão: " + e); }
        finally
        {
            try { tx?.Rollback(); } catch { }
            pg?.Dispose();
        }
    }

    /// <summary>A pooled connection handed to a new user: its open transaction ends, its variables go.</summary>
    void Reiniciar(Resposta r)
    {
        if (tx != null) { try { tx.Rollback(); } catch { } tx = null; }
        variaveis.Clear();
        r.EnvChangeBytes(18, Array.Empty<byte>(), Array.Empty<byte>());
    }

    static byte[] PreLogin()
    {
        // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS (off)
        var opcoes = new (byte tok, byte[] dados)[]
        {
            (0, new byte[] { 16, 0, 0x10, 0x00, 0, 0 }),
            (1, new byte[] { 2 }),
            (2, new byte[] { 0 }),
            (3, new byte[] { 0, 0, 0, 0 }),
            (4, new byte[] { 0 }),
        };
        var m = new MemoryStream();
        int pos = opcoes.Length * 5 + 1;
        foreach (var (tok, dados) in opcoes)
        {
            m.WriteByte(tok);
            m.WriteByte((byte)(pos >> 8)); m.WriteByte((byte)pos);
            m.WriteByte((byte)(dados.Length >> 8)); m.WriteByte((byte)dados.Length);
            pos += dados.Length;
        }
        m.WriteByte(0xFF);
        foreach (var (_, dados) in opcoes) m.Write(dados);
        return m.ToArray();
    }

    void Login(byte[] b, Resposta r)
    {
        var l = new Leitor(b);
        l.Pos = 8;
        int pacote = l.I32();
        string Campo(int off)
        {
            var x = new Leitor(b, off);
            int ib = x.U16(), cch = x.U16();
            return Encoding.Unicode.GetString(b, ib, cch * 2);
        }
        var banco = Campo(68);
        if (string.IsNullOrEmpty(banco)) banco = "master";
        try
        {
            Abrir(banco);
        }
        catch (Exception e)
        {
            r.Erro(4060, 11, "Cannot open database \"" + banco + "\" requested by the login. The login failed. (" + e.Message + ")");
            r.Done(Resposta.ComErro, 0, 0);
            return;
        }
        r.EnvChange(1, catalogo, "master");
        r.EnvChangeBytes(7, Resposta.Collation, Array.Empty<byte>());
        r.EnvChange(2, "us_english", "");
        r.LoginAck();
        if (pacote >= 512 && pacote <= 32767) canal.TamanhoPacote = pacote;
        r.EnvChange(4, canal.TamanhoPacote.ToString(), "4096");
        r.Done(0, 0, 0);
    }

    void Abrir(string banco)
    {
        var novo = new NpgsqlConnection(servidor.ConexaoDo(banco));
        novo.Open();
        pg?.Dispose();
        pg = novo;
        catalogo = banco;
    }

    void Rpc(byte[] b, Resposta r)
    {
        var l = new Leitor(b);
        l.PularCabecalhos();
        int lenNome = l.U16();
        string proc;
        if (lenNome == 0xFFFF) { int id = l.U16(); proc = id == 10 ? "sp_executesql" : "proc#" + id; }
        else proc = l.Ucs2(lenNome);
        l.U16();
        var valores = new List<(string nome, object valor)>();
        string semValor = null;
        try
        {
            while (!l.Fim)
            {
                if (b[l.Pos] == 0xFF || b[l.Pos] == 0x80) break;
                var nome = l.BVarChar();
                // status 0x02: the parameter is sent without a value (a SqlParameter whose Value is null)
                if ((l.U8() & 0x02) != 0 && valores.Count >= 2) semValor ??= "@" + nome.TrimStart('@');
                valores.Add((nome.TrimStart('@'), l.Valor()));
            }
        }
        catch (Exception e)
        {
            if (Servidor.Detalhar) Console.Error.WriteLine("rpc: " + e);
            r.Erro(8016, 16, "The incoming RPC request has an incorrectly formatted parameter: " + e.Message);
            r.Done(Resposta.ComErro, 0, 0, 0xFE);
            return;
        }
        if (!proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) || valores.Count == 0)
        {
            r.Erro(2812, 16, "Could not find stored procedure '" + proc + "'.");
            r.Done(Resposta.ComErro, 0, 0, 0xFE);
            return;
        }
        if (semValor != null)
        {
            r.Erro(8178, 16, "The parameterized query '(" + valores[1].valor + ")" + valores[0].valor + "' expects the parameter '" + semValor + "', which was not supplied.");
            r.Done(Resposta.ComErro, 0, 0, 0xFE);
            return;
        }
        parametros = new(StringComparer.OrdinalIgnoreCase);
        for (int i = 2; i < valores.Count; i++) parametros[valores[i].nome] = valores[i].valor;
        Lote(Convert.ToString(valores[0].valor), r, true);
    }

    void Transacao(byte[] b, Resposta r)
    {
        var l = new Leitor(b);
        l.PularCabecalhos();
        int tipo = l.U16();
        try
        {
            switch (tipo)
            {
                case 5:
                    {
                        int iso = l.U8();
                        if (tx != null) throw new ErroSql(3902, "Nested transactions are not supported by this server.");
                        tx = pg.BeginTransaction(iso == 4 ? System.Data.IsolationLevel.RepeatableRead : iso == 5 || iso == 6 ? System.Data.IsolationLevel.Serializable : System.Data.IsolationLevel.ReadCommitted);
                        idTransacao++;
                        r.EnvChangeBytes(8, BitConverter.GetBytes(idTransacao), Array.Empty<byte>());
                        break;
                    }
                case 7:
                case 8:
                    {
                        if (tx == null) throw new ErroSql(3902, tipo == 7 ? "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION." : "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
                        if (tipo == 7) tx.Commit(); else tx.Rollback();
                        tx = null;
                        r.EnvChangeBytes(tipo == 7 ? (byte)9 : (byte)10, Array.Empty<byte>(), BitConverter.GetBytes(idTransacao));
                        l.BVarChar();
                        if (!l.Fim && l.U8() != 0)
                        {
                            tx = pg.BeginTransaction();
                            idTransacao++;
                            r.EnvChangeBytes(8, BitConverter.GetBytes(idTransacao), Array.Empty<byte>());
                        }
                        break;
                    }
                default:
                    throw new ErroSql(8501, "MSDTC on server 'sqlstub' is unavailable.");
            }
            r.Done(0, 0, 0);
        }
        catch (ErroSql e) { if (Servidor.Detalhar) Console.Error.WriteLine("tm: " + e.Message); r.Erro(e.Numero, 16, e.Message); r.Done(Resposta.ComErro, 0, 0); }
        catch (Exception e) { if (Servidor.Detalhar) Console.Error.WriteLine("tm: " + e); tx = null; r.Erro(3930, 16, e.Message); r.Done(Resposta.ComErro, 0, 0); }
    }

    object Valor(string nome)
    {
        if (parametros.TryGetValue(nome, out var v)) return v;
        if (variaveis.TryGetValue(nome, out v)) return v;
        throw new ErroSql(137, "Must declare the scalar variable \"@" + nome + "\".");
    }

    void Lote(string sql, Resposta r, bool rpc)
    {
        byte done = rpc ? (byte)0xFF : (byte)0xFD;
        try
        {
            var instrucoes = Analisador.Analisar(Lexico.Tokens(sql));
            foreach (var ins in instrucoes) Executar(ins, r, done);
        }
        catch (ErroSql e)
        {
            r.Erro(e.Numero, 16, e.Message);
            r.Done(Resposta.ComErro, 0, 0, rpc ? (byte)0xFE : (byte)0xFD);
            return;
        }
        catch (Exception e)
        {
            r.Erro(50000, 16, e.Message);
            r.Done(Resposta.ComErro, 0, 0, rpc ? (byte)0xFE : (byte)0xFD);
            return;
        }
        if (rpc)
        {
            r.ReturnStatus(0);
            r.Done(0, 0, 0, 0xFE);
        }
        else
            r.Done(0, 0, 0);
    }

    Tradutor NovoTradutor() => new Tradutor(Valor);

    void Executar(Instrucao ins, Resposta r, byte done)
    {
        switch (ins)
        {
            case Bloco b:
                foreach (var x in b.Itens) Executar(x, r, done);
                return;
            case Se s:
                if (Condicao(s.Condicao)) Executar(s.Entao, r, done);
                else if (s.Senao != null) Executar(s.Senao, r, done);
                return;
        }
        var t = ((Simples)ins).Tokens;
        if (t.Any(k => k.E("xp_cmdshell") || k.E("sp_configure")) || t[0].E("RECONFIGURE"))
            throw new ErroSql(15247, "User does not have permission to perform this action.");
        if (t[0].E("EXEC") || t[0].E("EXECUTE"))
            throw new ErroSql(2812, "Could not find stored procedure '" + (t.Count > 1 ? t[1].V : "") + "'.");
        if (t[0].E("PRINT") || (t[0].E("SET") && t.Count > 1 && t[1].T != TT.Var) || t[0].E("USE") && t.Count > 1 && t[1].V.Equals(catalogo, StringComparison.OrdinalIgnoreCase))
            return;
        if (t[0].E("DECLARE"))
        {
            foreach (var d in Tradutor.Dividir(t.GetRange(1, t.Count - 1)))
            {
                if (d.Count == 0 || d[0].T != TT.Var) continue;
                int eq = d.FindIndex(k => k.S("="));
                variaveis[d[0].V] = eq > 0 ? Escalar(d.GetRange(eq + 1, d.Count - eq - 1)) : DBNull.Value;
            }
            return;
        }
        if (t[0].E("SET") && t.Count > 3 && t[1].T == TT.Var)
        {
            variaveis[t[1].V] = Escalar(t.GetRange(3, t.Count - 3));
            return;
        }
        if (t.Count > 2 && (t[0].E("CREATE") || t[0].E("DROP")) && t[1].E("DATABASE"))
        {
            servidor.Banco(t[0].E("CREATE"), t[^1].V, t.Any(k => k.E("EXISTS")));
            r.Done(Resposta.Mais, 0, 0, done);
            return;
        }
        if (t.Count > 2 && t[0].E("CREATE") && t[1].E("FUNCTION"))
        {
            Rodar(NovoTradutor().Funcao(t), r, done, t);
            return;
        }
        var sql = NovoTradutor().Traduzir(t);
        if (t[0].E("CREATE") && t.Count > 2 && t[1].E("TABLE") && t[2].V.StartsWith("#"))
            sql = "CREATE TEMP TABLE" + sql.Substring("CREATE TABLE".Length);
        Rodar(sql, r, done, t);
    }

    bool Condicao(List<Tk> cond)
    {
        var v = Escalar(Lexico.Tokens("CASE WHEN").Concat(cond).Concat(Lexico.Tokens("THEN 1 ELSE 0 END")).ToList());
        return Convert.ToInt32(v) == 1;
    }

    object Escalar(List<Tk> expr)
    {
        var sql = "SELECT " + NovoTradutor().Traduzir(expr);
        using var cmd = new NpgsqlCommand(sql, pg);
        var v = ComPonto(() => cmd.ExecuteScalar(), sql);
        return v ?? DBNull.Value;
    }

    /// <summary>Runs one statement; inside a transaction a failed statement is undone alone, as in SQL Server.</summary>
    T ComPonto<T>(Func<T> f, string sql)
    {
        try
        {
            if (tx == null) return f();
            tx.Save("tds");
            try { var v = f(); tx.Release("tds"); return v; }
            catch { tx.Rollback("tds"); throw; }
        }
        catch (PostgresException e)
        {
            if (Servidor.Detalhar) Console.Error.WriteLine("pg: " + e.MessageText + "\n  " + sql);
            throw new ErroSql(Numero(e), e.MessageText);
        }
    }

    static int Numero(PostgresException e) => e.SqlState switch
    {
        "23505" => 2627,
        "42P01" => 208,
        "42703" => 207,
        "42601" => 102,
        "22P02" => 245,
        "23502" => 515,
        "42P07" => 2714,
        "42701" => 2705,
        "42883" => 4121,
        "22012" => 8134,
        _ => 50000,
    };

    void Rodar(string sql, Resposta r, byte done, List<Tk> original)
    {
        if (Servidor.Detalhar) Console.Error.WriteLine("sql: " + sql);
        ushort cmdTipo = original[0].E("INSERT") ? (ushort)0xC3 : original[0].E("UPDATE") ? (ushort)0xC5 : original[0].E("DELETE") ? (ushort)0xC4 : (ushort)0xC1;
        ComPonto(() =>
        {
            using var cmd = new NpgsqlCommand(sql, pg);
            using var rd = cmd.ExecuteReader();
            if (rd.FieldCount > 0)
            {
                var esquema = rd.GetColumnSchema();
                var linhas = new List<object[]>();
                while (rd.Read())
                {
                    var v = new object[rd.FieldCount];
                    rd.GetValues(v);
                    linhas.Add(v);
                }
                var cols = new List<Coluna>();
                for (int i = 0; i < rd.FieldCount; i++)
                    cols.Add(ColunaDe(rd.GetName(i), rd.GetFieldType(i), esquema[i], linhas, i, original));
                r.Colunas(cols);
                foreach (var l in linhas) r.Linha(cols, l);
                r.Done((ushort)(Resposta.Mais | Resposta.Contagem), 0xC1, linhas.Count, done);
            }
            else
            {
                bool conta = cmdTipo != 0xC1;
                r.Done((ushort)(Resposta.Mais | (conta ? Resposta.Contagem : 0)), cmdTipo, Math.Max(rd.RecordsAffected, 0), done);
            }
            return 0;
        }, sql);
    }

    static Coluna ColunaDe(string nome, Type tipo, Npgsql.Schema.NpgsqlDbColumn esq, List<object[]> linhas, int i, List<Tk> original)
    {
        if (nome == "?column?") nome = "";
        else
        {
            var grafia = original.FirstOrDefault(k => k.T == TT.Palavra && k.V.Equals(nome, StringComparison.OrdinalIgnoreCase));
            if (grafia != null) nome = grafia.V;
            else if (Tradutor.Grafias.TryGetValue(nome, out var g)) nome = g;
        }
        TipoColuna t;
        byte escala = 0;
        if (tipo == typeof(bool)) t = TipoColuna.Bit;
        else if (tipo == typeof(short)) t = TipoColuna.SmallInt;
        else if (tipo == typeof(int)) t = TipoColuna.Int;
        else if (tipo == typeof(long))
        {
            // COUNT and other computed whole numbers are int in SQL Server.
            bool calculado = esq.TableOID == 0;
            t = calculado && linhas.All(l => l[i] is DBNull || (long)l[i] is >= int.MinValue and <= int.MaxValue) ? TipoColuna.Int : TipoColuna.BigInt;
        }
        else if (tipo == typeof(decimal))
        {
            t = TipoColuna.Decimal;
            int e = esq.NumericScale ?? -1;
            if (e < 0 || e > 38)
                e = linhas.Where(l => l[i] is decimal).Select(l => (decimal.GetBits((decimal)l[i])[3] >> 16) & 0xFF).DefaultIfEmpty(0).Max();
            escala = (byte)Math.Min(e, 28);
        }
        else if (tipo == typeof(double)) t = TipoColuna.Float;
        else if (tipo == typeof(float)) t = TipoColuna.Real;
        else if (tipo == typeof(DateTime)) t = TipoColuna.DateTime;
        else if (tipo == typeof(byte[])) t = TipoColuna.VarBinary;
        else if (tipo == typeof(Guid)) t = TipoColuna.Guid;
        else t = TipoColuna.NVarChar;
        return new Coluna(nome, t, escala);
    }
}
