// Stand-in for Microsoft SQL Server: the TDS 7.4 wire format (packets, tokens, data types)
// as System.Data.SqlClient speaks it.
using System.Buffers.Binary;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStub;

/// <summary>One TDS message read from the client: its type, header status and body.</summary>
record Mensagem(byte Tipo, byte Status, byte[] Corpo);

/// <summary>Reads and writes TDS packets on one socket.</summary>
class Canal
{
    readonly NetworkStream rede;
    public int TamanhoPacote = 4096;

    public Canal(NetworkStream rede) { this.rede = rede; }

    void LerExato(byte[] buf, int n)
    {
        int lidos = 0;
        while (lidos < n)
        {
            int r = rede.Read(buf, lidos, n - lidos);
            if (r == 0) throw new EndOfStreamException();
            lidos += r;
        }
    }

    /// <summary>Reads packets until end-of-message.</summary>
    public Mensagem Ler()
    {
        var corpo = new MemoryStream();
        var cab = new byte[8];
        byte tipo = 0, statusPrimeiro = 0;
        bool primeiro = true;
        while (true)
        {
            LerExato(cab, 8);
            int tam = BinaryPrimitives.ReadUInt16BigEndian(cab.AsSpan(2));
            var dados = new byte[tam - 8];
            LerExato(dados, dados.Length);
            corpo.Write(dados);
            if (primeiro) { tipo = cab[0]; statusPrimeiro = cab[1]; primeiro = false; }
            // an attention in the middle of a message cancels it
            if (cab[0] == 0x06) return new Mensagem(0x06, cab[1], dados);
            if ((cab[1] & 0x01) != 0) break;
        }
        return new Mensagem(tipo, statusPrimeiro, corpo.ToArray());
    }

    public void Enviar(byte tipo, byte[] dados)
    {
        int max = TamanhoPacote - 8, pos = 0;
        byte id = 1;
        do
        {
            int n = Math.Min(max, dados.Length - pos);
            var pac = new byte[n + 8];
            pac[0] = tipo;
            pac[1] = (byte)(pos + n >= dados.Length ? 0x01 : 0x00);
            BinaryPrimitives.WriteUInt16BigEndian(pac.AsSpan(2), (ushort)(n + 8));
            BinaryPrimitives.WriteUInt16BigEndian(pac.AsSpan(4), 51);
            pac[6] = id++;
            Array.Copy(dados, pos, pac, 8, n);
            rede.Write(pac);
            pos += n;
        } while (pos < dados.Length);
        rede.Flush();
    }
}

/// <summary>Kinds of column the stand-in returns, with SQL Server's wire types.</summary>
enum TipoColuna { Bit, SmallInt, Int, BigInt, Decimal, Float, Real, DateTime, NVarChar, VarBinary, Guid }

record Coluna(string Nome, TipoColuna Tipo, byte Escala);

/// <summary>Builds a tabular response stream of tokens.</summary>
class Resposta
{
    readonly MemoryStream m = new();
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

    public byte[] Bytes => m.ToArray();
    public bool Vazia => m.Length == 0;

    void B(byte b) => m.WriteByte(b);
    void U16(int v) { Span<byte> s = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(s, (ushort)v); m.Write(s); }
    void I32(int v) { Span<byte> s = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(s, v); m.Write(s); }
    void U32(uint v) { Span<byte> s = stackalloc byte[4]; BinaryPrimitives.WriteUInt32LittleEndian(s, v); m.Write(s); }
    void I64(long v) { Span<byte> s = stackalloc byte[8]; BinaryPrimitives.WriteInt64LittleEndian(s, v); m.Write(s); }
    void BVarChar(string s) { B((byte)s.Length); m.Write(Encoding.Unicode.GetBytes(s)); }
    void USVarChar(string s) { U16(s.Length); m.Write(Encoding.Unicode.GetBytes(s)); }

    public void EnvChange(byte tipo, string novo, string velho)
    {
        var novoB = Encoding.Unicode.GetBytes(novo);
        var velhoB = Encoding.Unicode.GetBytes(velho);
        B(0xE3); U16(3 + novoB.Length + velhoB.Length);
        B(tipo); B((byte)novo.Length); m.Write(novoB); B((byte)velho.Length); m.Write(velhoB);
    }

    public void EnvChangeBytes(byte tipo, byte[] novo, byte[] velho)
    {
        B(0xE3); U16(3 + novo.Length + velho.Length);
        B(tipo); B((byte)novo.Length); m.Write(novo); B((byte)velho.Length); m.Write(velho);
    }

    public void LoginAck()
    {
        var nome = "Microsoft SQL Server";
        B(0xAD); U16(1 + 4 + 1 + nome.Length * 2 + 4);
        B(1); B(0x74); B(0x00); B(0x00); B(0x04);
        BVarChar(nome);
        B(16); B(0); B(0x10); B(0x00);
    }

    public void Erro(int numero, byte classe, string msg, bool info = false)
    {
        var servidor = "sqlstub";
        B(info ? (byte)0xAB : (byte)0xAA);
        U16(4 + 1 + 1 + 2 + msg.Length * 2 + 1 + servidor.Length * 2 + 1 + 4);
        I32(numero); B(1); B(classe);
        USVarChar(msg); BVarChar(servidor); B(0); I32(1);
    }

    public const ushort Mais = 0x01, ComErro = 0x02, Contagem = 0x10, Atencao = 0x20;

    public void Done(ushort status, ushort cmd, long linhas, byte token = 0xFD)
    {
        B(token); U16(status); U16(cmd); I64(linhas);
    }

    public void ReturnStatus(int v) { B(0x79); I32(v); }

    public void Colunas(IList<Coluna> cols)
    {
        B(0x81); U16(cols.Count);
        foreach (var c in cols)
        {
            U32(0); U16(0x0009); // nullable, updatable unknown
            switch (c.Tipo)
            {
                case TipoColuna.Bit: B(0x68); B(1); break;
                case TipoColuna.SmallInt: B(0x26); B(2); break;
                case TipoColuna.Int: B(0x26); B(4); break;
                case TipoColuna.BigInt: B(0x26); B(8); break;
                case TipoColuna.Decimal: B(0x6A); B(17); B(38); B(c.Escala); break;
                case TipoColuna.Float: B(0x6D); B(8); break;
                case TipoColuna.Real: B(0x6D); B(4); break;
                case TipoColuna.DateTime: B(0x6F); B(8); break;
                case TipoColuna.NVarChar: B(0xE7); U16(0xFFFF); m.Write(Collation); break;
                case TipoColuna.VarBinary: B(0xA5); U16(0xFFFF); break;
                case TipoColuna.Guid: B(0x24); B(16); break;
            }
            BVarChar(c.Nome.Length > 128 ? c.Nome[..128] : c.Nome);
        }
    }

    public void Linha(IList<Coluna> cols, object[] valores)
    {
        B(0xD1);
        for (int i = 0; i < cols.Count; i++)
        {
            var v = valores[i];
            bool nulo = v == null || v is DBNull;
            switch (cols[i].Tipo)
            {
                case TipoColuna.Bit: if (nulo) B(0); else { B(1); B(Convert.ToBoolean(v) ? (byte)1 : (byte)0); } break;
                case TipoColuna.SmallInt: if (nulo) B(0); else { B(2); U16((ushort)Convert.ToInt16(v)); } break;
                case TipoColuna.Int: if (nulo) B(0); else { B(4); I32(Convert.ToInt32(v)); } break;
                case TipoColuna.BigInt: if (nulo) B(0); else { B(8); I64(Convert.ToInt64(v)); } break;
                case TipoColuna.Float: if (nulo) B(0); else { B(8); I64(BitConverter.DoubleToInt64Bits(Convert.ToDouble(v))); } break;
                case TipoColuna.Real: if (nulo) B(0); else { B(4); I32(BitConverter.SingleToInt32Bits(Convert.ToSingle(v))); } break;
                case TipoColuna.DateTime:
                    if (nulo) B(0);
                    else
                    {
                        var d = Convert.ToDateTime(v);
                        var base1900 = new DateTime(1900, 1, 1);
                        int dias = (int)Math.Floor((d - base1900).TotalDays);
                        var resto = d - base1900.AddDays(dias);
                        B(8); I32(dias); U32((uint)Math.Round(resto.Ticks / (TimeSpan.TicksPerSecond / 300.0)));
                    }
                    break;
                case TipoColuna.Decimal:
                    if (nulo) B(0);
                    else
                    {
                        var d = Math.Round(Convert.ToDecimal(v), cols[i].Escala, MidpointRounding.AwayFromZero);
                        var inteiro = new System.Numerics.BigInteger(Math.Abs(d) * Pow10(cols[i].Escala));
                        B(17); B(d < 0 ? (byte)0 : (byte)1);
                        var bytes = inteiro.ToByteArray(isUnsigned: true, isBigEndian: false);
                        var mag = new byte[16];
                        Array.Copy(bytes, mag, Math.Min(16, bytes.Length));
                        m.Write(mag);
                    }
                    break;
                case TipoColuna.NVarChar:
                    if (nulo) I64(-1);
                    else Plp(Encoding.Unicode.GetBytes(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)));
                    break;
                case TipoColuna.VarBinary:
                    if (nulo) I64(-1); else Plp((byte[])v);
                    break;
                case TipoColuna.Guid:
                    if (nulo) B(0); else { B(16); m.Write(((Guid)v).ToByteArray()); }
                    break;
            }
        }
    }

    static decimal Pow10(int n) { decimal r = 1; for (int i = 0; i < n; i++) r *= 10; return r; }

    void Plp(byte[] dados)
    {
        I64(dados.Length);
        if (dados.Length > 0) { U32((uint)dados.Length); m.Write(dados); }
        U32(0);
    }
}

/// <summary>Reads values in TDS order from a request body.</summary>
class Leitor
{
    readonly byte[] b;
    public int Pos;
    public Leitor(byte[] b, int pos = 0) { this.b = b; Pos = pos; }
    public bool Fim => Pos >= b.Length;
    public byte U8() => b[Pos++];
    public ushort U16() { var v = BinaryPrimitives.ReadUInt16LittleEndian(b.AsSpan(Pos)); Pos += 2; return v; }
    public int I32() { var v = BinaryPrimitives.ReadInt32LittleEndian(b.AsSpan(Pos)); Pos += 4; return v; }
    public uint U32() { var v = BinaryPrimitives.ReadUInt32LittleEndian(b.AsSpan(Pos)); Pos += 4; return v; }
    public long I64() { var v = BinaryPrimitives.ReadInt64LittleEndian(b.AsSpan(Pos)); Pos += 8; return v; }
    public byte[] Bytes(int n) { var r = b.AsSpan(Pos, n).ToArray(); Pos += n; return r; }
    public string Ucs2(int chars) { var s = Encoding.Unicode.GetString(b, Pos, chars * 2); Pos += chars * 2; return s; }
    public string BVarChar() => Ucs2(U8());

    /// <summary>Skips ALL_HEADERS at the start of a batch, RPC or transaction request.</summary>
    public void PularCabecalhos()
    {
        int total = BinaryPrimitives.ReadInt32LittleEndian(b.AsSpan(Pos));
        Pos += total;
    }

    byte[] LerPlp()
    {
        long total = I64();
        if (total == -1) return null;
        var ms = new MemoryStream();
        while (true)
        {
            uint n = U32();
            if (n == 0) break;
            ms.Write(b, Pos, (int)n); Pos += (int)n;
        }
        return ms.ToArray();
    }

    /// <summary>Reads a TYPE_INFO and the value that follows it, as a .NET value (DBNull for NULL).</summary>
    public object Valor()
    {
        byte tipo = U8();
        switch (tipo)
        {
            case 0x1F: return DBNull.Value;
            case 0x30: return (short)U8();
            case 0x32: return U8() != 0;
            case 0x34: return (short)U16();
            case 0x38: return I32();
            case 0x7F: return I64();
            case 0x3B: return BitConverter.Int32BitsToSingle(I32());
            case 0x3E: return BitConverter.Int64BitsToDouble(I64());
            case 0x3D: return DataHora(I32(), U32());
            case 0x3C: { long hi = I32(); long lo = U32(); return ((hi << 32) | lo) / 10000m; }
            case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x6E: case 0x24:
                {
                    U8();
                    int n = U8();
                    if (n == 0) return DBNull.Value;
                    switch (tipo)
                    {
                        case 0x26: return n == 1 ? (short)U8() : n == 2 ? (short)U16() : n == 4 ? I32() : (object)I64();
                        case 0x68: return U8() != 0;
                        case 0x6D: return n == 4 ? (double)BitConverter.Int32BitsToSingle(I32()) : BitConverter.Int64BitsToDouble(I64());
                        case 0x6F: return n == 4 ? new DateTime(1900, 1, 1).AddDays(U16()).AddMinutes(U16()) : DataHora(I32(), U32());
                        case 0x6E: if (n == 4) return I32() / 10000m; else { long hi = I32(); long lo = U32(); return ((hi << 32) | lo) / 10000m; }
                        default: return new Guid(Bytes(16));
                    }
                }
            case 0x6A: case 0x6C:
                {
                    U8(); U8(); byte escala = U8();
                    int n = U8();
                    if (n == 0) return DBNull.Value;
                    byte sinal = U8();
                    var mag = new System.Numerics.BigInteger(Bytes(n - 1), isUnsigned: true, isBigEndian: false);
                    decimal d = (decimal)mag;
                    for (int i = 0; i < escala; i++) d /= 10;
                    return sinal == 1 ? d : -d;
                }
            case 0x28:
                {
                    int n = U8();
                    if (n == 0) return DBNull.Value;
                    int dias = b[Pos] | (b[Pos + 1] << 8) | (b[Pos + 2] << 16); Pos += 3;
                    return new DateTime(1, 1, 1).AddDays(dias);
                }
            case 0x29: case 0x2A: case 0x2B:
                {
                    byte escala = U8();
                    int n = U8();
                    if (n == 0) return DBNull.Value;
                    int nt = tipo == 0x28 ? 0 : (escala <= 2 ? 3 : escala <= 4 ? 4 : 5);
                    long t = 0;
                    for (int i = 0; i < nt; i++) t |= (long)b[Pos + i] << (8 * i);
                    Pos += nt;
                    long ticks = t;
                    for (int i = escala; i < 7; i++) ticks *= 10;
                    if (tipo == 0x29) return new TimeSpan(ticks);
                    int dias = b[Pos] | (b[Pos + 1] << 8) | (b[Pos + 2] << 16); Pos += 3;
                    if (tipo == 0x2B) Pos += 2;
                    return new DateTime(1, 1, 1).AddDays(dias).AddTicks(ticks);
                }
            case 0xA7: case 0xAF: case 0xE7: case 0xEF: case 0xA5: case 0xAD:
                {
                    int max = U16();
                    bool texto = tipo != 0xA5 && tipo != 0xAD;
                    if (texto) Bytes(5);
                    byte[] dados;
                    if (max == 0xFFFF) dados = LerPlp();
                    else
                    {
                        int n = U16();
                        dados = n == 0xFFFF ? null : Bytes(n);
                    }
                    if (dados == null) return DBNull.Value;
                    if (!texto) return dados;
                    return tipo == 0xE7 || tipo == 0xEF ? Encoding.Unicode.GetString(dados) : Encoding.Latin1.GetString(dados);
                }
            case 0x23: case 0x63: case 0x22:
                {
                    I32();
                    if (tipo != 0x22) Bytes(5);
                    int nomeTabelas = U8();
                    for (int i = 0; i < nomeTabelas; i++) Ucs2(U16());
                    int n = U8();
                    if (n == 0) return DBNull.Value;
                    Bytes(n); Bytes(8);
                    int tam = I32();
                    var dados = Bytes(tam);
                    return tipo == 0x63 ? Encoding.Unicode.GetString(dados) : tipo == 0x23 ? Encoding.Latin1.GetString(dados) : dados;
                }
            default:
                throw new NotSupportedException("Tipo de parâmetro TDS 0x" + tipo.ToString("X2") + " não suportado");
        }
    }

    static DateTime DataHora(int dias, uint tiques) =>
        new DateTime(1900, 1, 1).AddDays(dias).AddTicks((long)Math.Round(tiques * (TimeSpan.TicksPerSecond / 300.0)));
}
