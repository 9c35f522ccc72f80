// Stand-in for Microsoft SQL Server. A TDS 7.4 server on 127.0.0.1 that keeps each catalogue as a
// PostgreSQL database and runs the statements it receives there, rewritten from T-SQL.
// Usage: SqlServerStub --porta 14330 --prefixo s1 --pg "Host=127.0.0.1;Username=postgres;Password=..." [--detalhar]
using System.Net;
using System.Net.Sockets;
using Npgsql;

namespace SqlServerStub;

class Servidor
{
    public static bool Detalhar;
    readonly string pg;
    readonly string prefixo;

    public Servidor(string pg, string prefixo)
    {
        this.pg = pg;
        this.prefixo = prefixo.ToLowerInvariant();
    }

    string NomePg(string catalogo) => prefixo + "_" + catalogo.ToLowerInvariant();

    public string ConexaoDo(string catalogo) =>
        new NpgsqlConnectionStringBuilder(pg) { Database = NomePg(catalogo), Enlist = false }.ToString();

    string Admin() => new NpgsqlConnectionStringBuilder(pg) { Database = "postgres", Pooling = false }.ToString();

    void Admin(string sql)
    {
        using var c = new NpgsqlConnection(Admin());
        c.Open();
        using var cmd = new NpgsqlCommand(sql, c);
        cmd.ExecuteNonQuery();
    }

    bool Existe(string nomePg)
    {
        using var c = new NpgsqlConnection(Admin());
        c.Open();
        using var cmd = new NpgsqlCommand("SELECT count(*) FROM pg_database WHERE datname = @n", c);
        cmd.Parameters.AddWithValue("n", nomePg);
        return (long)cmd.ExecuteScalar() > 0;
    }

    /// <summary>Makes the model every catalogue is created from, and the master catalogue.</summary>
    public void Preparar()
    {
        var modelo = NomePg("modelo");
        Admin("DROP DATABASE IF EXISTS \"" + modelo + "\" WITH (FORCE)");
        Admin("CREATE DATABASE \"" + modelo + "\" TEMPLATE template0 ENCODING 'UTF8' LC_COLLATE 'C.UTF-8' LC_CTYPE 'C.UTF-8'");
        using (var c = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(pg) { Database = modelo, Pooling = false }.ToString()))
        {
            c.Open();
            var sql = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "modelo.sql"));
            using var cmd = new NpgsqlCommand(sql, c);
            cmd.ExecuteNonQuery();
        }
        if (!Existe(NomePg("master"))) Banco(true, "master", false);
    }

    /// <summary>CREATE DATABASE / DROP DATABASE of a catalogue.</summary>
    public void Banco(bool criar, string catalogo, bool seExiste)
    {
        var nome = NomePg(catalogo);
        if (criar)
        {
            if (Existe(nome)) throw new ErroSql(1801, "Database '" + catalogo + "' already exists. Choose a different database name.");
            Admin("CREATE DATABASE \"" + nome + "\" TEMPLATE \"" + NomePg("modelo") + "\"");
        }
        else
        {
            if (!Existe(nome))
            {
                if (seExiste) return;
                throw new ErroSql(3701, "Cannot drop the database '" + catalogo + "', because it does not exist or you do not have permission.");
            }
            NpgsqlConnection.ClearAllPools();
            Admin("DROP DATABASE \"" + nome + "\" WITH (FORCE)");
        }
    }

    static void Main(string[] args)
    {
        int porta = 14330;
        string pg = "Host=127.0.0.1;Username=postgres;Password=postgres", prefixo = "s1";
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--porta": porta = int.Parse(args[++i]); break;
                case "--pg": pg = args[++i]; break;
                case "--prefixo": prefixo = args[++i]; break;
                case "--detalhar": Detalhar = true; break;
            }
        }
        var servidor = new Servidor(pg, prefixo);
        servidor.Preparar();
        var ouvinte = new TcpListener(IPAddress.Loopback, porta);
        ouvinte.Start();
        Console.WriteLine("SQL Server stand-in on 127.0.0.1:" + porta + " (" + prefixo + ")");
        while (true)
        {
            var cliente = ouvinte.AcceptTcpClient();
            cliente.NoDelay = true;
            new Thread(() => { using (cliente) new Sessao(cliente, servidor).Rodar(); }) { IsBackground = true }.Start();
        }
    }
}
