// Stands in for Microsoft SQL Server for the project's System.Data.SqlClient code: this part is one client connection
// speaking TDS 7.4 (packets, PRELOGIN, LOGIN7, SQL batch, RPC sp_executesql, transaction manager, result tokens).
using System.Globalization;
using System.Numerics;
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

enum T { I1, I2, I4, I8, Bit, F4, F8, Dec, Money, Date, Guid, Str, Bin }

sealed class TdsSession(TcpClient client, string connectionString) : IResultSink
{
	static readonly byte[] Collation = [0x09, 0x04, 0xD0, 0x00, 0x34]; // SQL_Latin1_General_CP1_CI_AS
	static readonly DateTime Epoch = new(1900, 1, 1);
	const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";

	readonly NetworkStream _net = client.GetStream();
	readonly MemoryStream _out = new();
	Engine _engine;
	int _packetSize = 4096;
	bool _rpc;
	long _lastDone = -1;

	public void Run()
	{
		SqliteConnection db = null;
		try
		{
			db = Engine.Open(connectionString);
			_engine = new Engine(db);
			while (Read(out byte type, out byte status, out byte[] p))
			{
				if ((status & 0x08) != 0)
					_engine.Reset();
				switch (type)
				{
					case 0x12: PreLogin(); break;
					case 0x10: Login(p); break;
					case 0x01: Execute(Encoding.Unicode.GetString(p, Headers(p), p.Length - Headers(p)), null); break;
					case 0x03: Rpc(p); break;
					case 0x0E: TransactionRequest(p); break;
					// An attention is answered with a DONE carrying its attention bit, but nothing
					// is cancelled: each request has already run to its end before the next packet
					// is read, unlike SQL Server, which stops the running request.
					case 0x06: Done(0xFD, 0x20, 0, 0); break;
					default: throw new InvalidDataException("TDS packet type " + type + " is not supported");
				}
				Flush();
			}
		}
		catch (IOException) { }
		catch (Exception e) { Console.Error.WriteLine("SqlServer stand-in: " + e); }
		finally
		{
			db?.Dispose();
			client.Close();
		}
	}

	#region Packets

	bool Read(out byte type, out byte status, out byte[] payload)
	{
		var body = new MemoryStream();
		var h = new byte[8];
		type = status = 0;
		payload = null;
		byte last;
		do
		{
			if (!Fill(h)) return false;
			type = h[0];
			status |= h[1];
			last = h[1];
			var b = new byte[(h[2] << 8 | h[3]) - 8];
			if (!Fill(b)) return false;
			body.Write(b);
		} while ((last & 1) == 0);
		payload = body.ToArray();
		return true;
	}

	bool Fill(byte[] b)
	{
		for (int n = 0, r; n < b.Length; n += r)
			if ((r = _net.Read(b, n, b.Length - n)) <= 0) return false;
		return true;
	}

	void Flush()
	{
		if (_out.Length == 0)
			return;
		var data = _out.ToArray();
		_out.SetLength(0);
		_lastDone = -1;
		int pos = 0;
		byte id = 1;
		do
		{
			int n = Math.Min(_packetSize - 8, data.Length - pos);
			var pkt = new byte[n + 8];
			pkt[0] = 0x04;
			pkt[1] = (byte)(pos + n >= data.Length ? 1 : 0);
			pkt[2] = (byte)((n + 8) >> 8);
			pkt[3] = (byte)(n + 8);
			pkt[6] = id++;
			Buffer.BlockCopy(data, pos, pkt, 8, n);
			_net.Write(pkt);
			pos += n;
		} while (pos < data.Length);
	}

	static int Headers(byte[] p) => (int)BitConverter.ToUInt32(p, 0); // ALL_HEADERS total length

	void B(byte v) => _out.WriteByte(v);
	void U16(int v) { B((byte)v); B((byte)(v >> 8)); }
	void U32(uint v) { U16((int)(v & 0xFFFF)); U16((int)(v >> 16)); }
	void U64(ulong v) { U32((uint)v); U32((uint)(v >> 32)); }
	void Bytes(byte[] b) => _out.Write(b);
	void BVarChar(string s) { B((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

	/// <summary>A token with a 2-byte length before its body.</summary>
	void Token(byte type, Action body)
	{
		B(type);
		long at = _out.Position;
		U16(0);
		body();
		long end = _out.Position;
		_out.Position = at;
		U16((int)(end - at - 2));
		_out.Position = end;
	}

	void Done(byte token, int status, int curCmd, long count)
	{
		B(token);
		U16(status);
		U16(curCmd);
		U64((ulong)count);
	}

	void Env(byte type, string value, string old) => Token(0xE3, () => { B(type); BVarChar(value); BVarChar(old); });

	void Error(int number, byte severity, string message) => Token(0xAA, () =>
	{
		U32((uint)number);
		B(1);
		B(severity);
		U16(message.Length);
		Bytes(Encoding.Unicode.GetBytes(message));
		// The server name is fixed, no procedure name is sent and the line number is always 1,
		// where SQL Server reports the line of the batch that failed.
		BVarChar("mivilio");
		BVarChar("");
		U32(1);
	});

	#endregion

	#region Requests

	void PreLogin()
	{
		// VERSION 6, ENCRYPTION 1 (ENCRYPT_NOT_SUP), INSTOPT 1, THREADID 0, MARS 1
		(byte opt, int len)[] options = [(0, 6), (1, 1), (2, 1), (3, 0), (4, 1)];
		int off = options.Length * 5 + 1;
		foreach (var (opt, len) in options)
		{
			B(opt);
			B((byte)(off >> 8)); B((byte)off);
			B((byte)(len >> 8)); B((byte)len);
			off += len;
		}
		B(0xFF);
		Bytes([11, 0, 0x08, 0x34, 0, 0, 0x02, 0x00, 0x00]);
	}

	void Login(byte[] p)
	{
		int size = (int)BitConverter.ToUInt32(p, 8);
		int dbOffset = BitConverter.ToUInt16(p, 68), dbLength = BitConverter.ToUInt16(p, 70);
		// Any login succeeds: user name and password in LOGIN7 are not checked, unlike SQL Server,
		// which rejects a login it cannot authenticate; only the database name and packet size are
		// read.
		string db = dbLength > 0 ? Encoding.Unicode.GetString(p, dbOffset, dbLength * 2) : "mivilio";
		Env(1, db, "master");
		Token(0xE3, () => { B(7); B(5); Bytes(Collation); B(0); });
		Token(0xAD, () => { B(1); Bytes([0x74, 0, 0, 4]); BVarChar("Microsoft SQL Server"); Bytes([11, 0, 0x08, 0x34]); });
		if (size >= 512 && size <= 32767)
			Env(4, size.ToString(), _packetSize.ToString());
		Done(0xFD, 0, 0, 0);
		Flush();
		if (size >= 512 && size <= 32767)
			_packetSize = size;
	}

	void TransactionRequest(byte[] p)
	{
		int request = BitConverter.ToUInt16(p, Headers(p));
		try
		{
			switch (request)
			{
				case 5: _engine.Begin(this); break;
				case 7: _engine.Commit(this); break;
				case 8: _engine.Rollback(this); break;
				default: throw new SqlError(50000, 16, "Transaction manager request " + request + " is not supported.");
			}
			Done(0xFD, 0, 0, 0);
		}
		catch (Exception e)
		{
			Error(e is SqlError s ? s.Number : 50000, e is SqlError t ? t.Severity : (byte)16, e.Message);
			Done(0xFD, 2, 0, 0);
		}
	}

	void Rpc(byte[] p)
	{
		int pos = Headers(p);
		int nameLength = BitConverter.ToUInt16(p, pos);
		pos += 2;
		string proc;
		if (nameLength == 0xFFFF)
		{
			proc = BitConverter.ToUInt16(p, pos) == 10 ? "sp_executesql" : "#" + BitConverter.ToUInt16(p, pos);
			pos += 2;
		}
		else
		{
			proc = Encoding.Unicode.GetString(p, pos, nameLength * 2);
			pos += nameLength * 2;
		}
		pos += 2; // option flags
		var values = new List<(string Name, object Value)>();
		while (pos < p.Length && p[pos] != 0x80 && p[pos] != 0xFF && p[pos] != 0xFE)
		{
			int n = p[pos++];
			string name = Encoding.Unicode.GetString(p, pos, n * 2);
			pos += n * 2 + 1; // name, status flags
			values.Add((name, ReadValue(p, ref pos)));
		}
		_rpc = true;
		try
		{
			if (!proc.EndsWith("sp_executesql", StringComparison.OrdinalIgnoreCase) || values.Count == 0 || values[0].Value is not string sql)
			{
				// Only sp_executesql runs; any other procedure name gets error 2812, even one SQL
				// Server would find and run.
				Error(2812, 16, $"Could not find stored procedure '{proc}'.");
				Finish(2);
				return;
			}
			var parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			// The second sp_executesql argument, the parameter declaration list, is skipped:
			// parameter types come from the RPC values themselves, not from the declared types as
			// in SQL Server.
			foreach (var (name, value) in values.Skip(2))
				parameters[name.StartsWith('@') ? name : "@" + name] = value;
			Execute(sql, parameters);
		}
		finally
		{
			_rpc = false;
		}
	}

	void Execute(string sql, Dictionary<string, object> parameters)
	{
		try
		{
			_engine.Execute(sql, parameters, this);
			Finish(0);
		}
		catch (SqlError e)
		{
			Error(e.Number, e.Severity, e.Message);
			Finish(2);
		}
		catch (Exception e)
		{
			Error(50000, 16, e.Message);
			Finish(2);
		}
	}

	void Finish(int status)
	{
		if (_rpc)
		{
			B(0x79);
			U32(0);
			Done(0xFE, status, 0, 0);
		}
		else if (status == 0 && _lastDone >= 0 && _out.Position == _lastDone + 12)
		{
			var buf = _out.GetBuffer();
			buf[_lastDone] &= 0xFE; // the last statement's DONE ends the batch
		}
		else
			Done(0xFD, status, 0, 0);
	}

	#endregion

	#region Parameters (RPC values) to SQLite values

	static readonly Dictionary<byte, (byte Family, int Length)> FixedTypes = new()
	{
		[0x30] = (0x26, 1), [0x34] = (0x26, 2), [0x38] = (0x26, 4), [0x7F] = (0x26, 8), [0x32] = (0x68, 1),
		[0x3B] = (0x6D, 4), [0x3E] = (0x6D, 8), [0x3A] = (0x6F, 4), [0x3D] = (0x6F, 8), [0x7A] = (0x6E, 4), [0x3C] = (0x6E, 8),
	};

	static object ReadValue(byte[] p, ref int pos)
	{
		byte type = p[pos++];
		int len;
		object v;
		switch (type)
		{
			case 0x26 or 0x68 or 0x6D or 0x6E or 0x6F or 0x24:
				pos++;
				len = p[pos++];
				v = len == 0 ? DBNull.Value : Fixed(type, p, pos, len);
				pos += len;
				return v;
			case var f when FixedTypes.TryGetValue(f, out var ft):
				v = Fixed(ft.Family, p, pos, ft.Length);
				pos += ft.Length;
				return v;
			case 0x6A or 0x6C:
				byte scale = p[pos + 2];
				pos += 3;
				len = p[pos++];
				if (len == 0) return DBNull.Value;
				var mag = new BigInteger(p.AsSpan(pos + 1, len - 1), isUnsigned: true);
				// Decimal and numeric parameters are turned into double, so they lose digits
				// beyond double precision, unlike SQL Server, which keeps them exact.
				v = (double)((decimal)mag / (decimal)Math.Pow(10, scale)) * (p[pos] == 1 ? 1 : -1);
				pos += len;
				return v;
			case 0x28 or 0x2A:
				int tscale = type == 0x2A ? p[pos++] : 0;
				len = p[pos++];
				if (len == 0) return DBNull.Value;
				long time = 0;
				for (int i = len - 4; i >= 0 && type == 0x2A; i--) time = time << 8 | p[pos + i];
				int days = p[pos + len - 3] | p[pos + len - 2] << 8 | p[pos + len - 1] << 16;
				pos += len;
				return DateTime.MinValue.AddDays(days).AddTicks(time * (long)Math.Pow(10, 7 - tscale)).ToString(DateFormat, CultureInfo.InvariantCulture);
			case 0xE7 or 0xEF or 0xA7 or 0xAF or 0xA5 or 0xAD:
				bool binary = type is 0xA5 or 0xAD;
				int max = BitConverter.ToUInt16(p, pos);
				pos += binary ? 2 : 7;
				byte[] data;
				if (max == 0xFFFF)
					data = Plp(p, ref pos);
				else
				{
					len = BitConverter.ToUInt16(p, pos);
					pos += 2;
					data = len == 0xFFFF ? null : p.AsSpan(pos, len).ToArray();
					if (data != null) pos += len;
				}
				return Decode(type, data);
			case 0x63 or 0x23 or 0x22:
				pos += type == 0x22 ? 4 : 9;
				len = BitConverter.ToInt32(p, pos);
				pos += 4;
				if (len < 0) return DBNull.Value;
				v = Decode(type, p.AsSpan(pos, len).ToArray());
				pos += len;
				return v;
			default:
				throw new SqlError(8016, 16, $"The parameter type 0x{type:X2} is not supported by the stand-in.");
		}
	}

	static byte[] Plp(byte[] p, ref int pos)
	{
		ulong total = BitConverter.ToUInt64(p, pos);
		pos += 8;
		if (total == ulong.MaxValue) return null;
		var ms = new MemoryStream();
		for (int chunk; (chunk = BitConverter.ToInt32(p, pos)) != 0; pos += chunk)
		{
			pos += 4;
			ms.Write(p, pos, chunk);
		}
		pos += 4;
		return ms.ToArray();
	}

	static object Decode(byte type, byte[] data) => data == null ? DBNull.Value : type switch
	{
		0xE7 or 0xEF or 0x63 => Encoding.Unicode.GetString(data),
		0xA7 or 0xAF or 0x23 => Encoding.Latin1.GetString(data),
		_ => data,
	};

	static object Fixed(byte family, byte[] p, int pos, int len)
	{
		switch (family)
		{
			case 0x26 or 0x68:
				return len switch { 1 => (long)p[pos], 2 => BitConverter.ToInt16(p, pos), 4 => BitConverter.ToInt32(p, pos), _ => BitConverter.ToInt64(p, pos) };
			case 0x6D:
				return len == 4 ? BitConverter.ToSingle(p, pos) : BitConverter.ToDouble(p, pos);
			case 0x6E:
				long money = len == 4 ? BitConverter.ToInt32(p, pos) : (long)BitConverter.ToInt32(p, pos) << 32 | BitConverter.ToUInt32(p, pos + 4);
				return money / 10000.0;
			case 0x6F:
				var dt = len == 4
					? Epoch.AddDays(BitConverter.ToUInt16(p, pos)).AddMinutes(BitConverter.ToUInt16(p, pos + 2))
					: Epoch.AddDays(BitConverter.ToInt32(p, pos)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(p, pos + 4) * 10 / 3.0));
				return dt.ToString(DateFormat, CultureInfo.InvariantCulture);
			default:
				return new Guid(p.AsSpan(pos, 16)).ToString();
		}
	}

	#endregion

	#region Results

	public void Done(ushort curCmd, long count, bool hasCount)
	{
		_lastDone = _out.Position + 1;
		Done(_rpc ? (byte)0xFF : (byte)0xFD, 0x01 | (hasCount ? 0x10 : 0), curCmd, count);
	}

	public void Transaction(byte envType, long descriptor) => Token(0xE3, () =>
	{
		B(envType);
		if (envType == 8) { B(8); U64((ulong)descriptor); B(0); }
		else { B(0); B(8); U64((ulong)descriptor); }
	});

	/// <summary>COLMETADATA typed from the declared column types (SQLite keeps them), then the ROW tokens.</summary>
	public long Rows(SqliteDataReader r)
	{
		int n = r.FieldCount;
		var decl = new string[n];
		for (int c = 0; c < n; c++)
			try { decl[c] = r.GetDataTypeName(c); } catch { decl[c] = ""; }
		var rows = new List<object[]>();
		while (r.Read())
		{
			var v = new object[n];
			r.GetValues(v);
			rows.Add(v);
		}
		var types = new T[n];
		var scales = new byte[n];
		B(0x81);
		U16(n);
		for (int c = 0; c < n; c++)
		{
			types[c] = MapType(decl[c], rows.Select(x => x[c]).Where(x => x is not DBNull).ToList());
			// Every column is sent with user type 0 and flags 1, that is nullable, whatever the
			// table declares, unlike SQL Server, which clears the nullable flag on NOT NULL
			// columns.
			U32(0);
			U16(1);
			switch (types[c])
			{
				case T.I1 or T.I2 or T.I4 or T.I8: B(0x26); B((byte)(1 << (types[c] - T.I1))); break;
				case T.Bit: B(0x68); B(1); break;
				case T.F4 or T.F8: B(0x6D); B((byte)(types[c] == T.F4 ? 4 : 8)); break;
				case T.Dec:
					scales[c] = (byte)rows.Select(x => x[c]).Where(x => x is not DBNull)
						.Select(x => { try { return Math.Min(10, decimal.GetBits(Convert.ToDecimal(x, CultureInfo.InvariantCulture))[3] >> 16 & 0xFF); } catch { return 0; } })
						.DefaultIfEmpty(2).Max();
					B(0x6A); B(17); B(38); B(scales[c]);
					break;
				case T.Money: B(0x6E); B(8); break;
				case T.Date: B(0x6F); B(8); break;
				case T.Guid: B(0x24); B(16); break;
				// Every text column goes out as nvarchar(max) and every binary column as
				// varbinary(max), where SQL Server sends the column's declared type and length.
				case T.Str: B(0xE7); U16(0xFFFF); Bytes(Collation); break;
				case T.Bin: B(0xA5); U16(0xFFFF); break;
			}
			BVarChar(r.GetName(c));
		}
		foreach (var row in rows)
		{
			B(0xD1);
			for (int c = 0; c < n; c++)
			{
				byte[] value;
				try { value = row[c] is DBNull ? null : Encode(types[c], row[c], scales[c]); }
				catch (Exception) { value = null; }
				Bytes(value ?? (types[c] is T.Str or T.Bin ? BitConverter.GetBytes(ulong.MaxValue) : [0]));
			}
		}
		return rows.Count;
	}

	static T MapType(string decl, List<object> values)
	{
		if (decl is "INTEGER" or "REAL" or "TEXT" or "BLOB" or "" or null)
		{
			// an expression (COUNT(*) ...) or an INTEGER PRIMARY KEY: typed by its values
			if (values.Any(v => v is string)) return T.Str;
			if (values.Any(v => v is byte[])) return T.Bin;
			if (values.Any(v => v is double)) return T.F8;
			return values.All(v => (long)v is >= int.MinValue and <= int.MaxValue) ? T.I4 : T.I8;
		}
		return decl.Split('(')[0].Trim().Trim('[', ']').ToLowerInvariant() switch
		{
			"int" or "integer" => values.All(v => v is not long l || l is >= int.MinValue and <= int.MaxValue) ? T.I4 : T.I8,
			"bigint" => T.I8,
			"smallint" => T.I2,
			"tinyint" => T.I1,
			"bit" => T.Bit,
			"float" or "double" => T.F8,
			"real" => T.F4,
			"decimal" or "numeric" => T.Dec,
			"money" or "smallmoney" => T.Money,
			"datetime" or "smalldatetime" or "datetime2" or "date" => T.Date,
			"uniqueidentifier" => T.Guid,
			"image" or "varbinary" or "binary" or "blob" or "timestamp" or "rowversion" => T.Bin,
			_ => T.Str,
		};
	}

	static long ToLong(object v) => v switch
	{
		string s when bool.TryParse(s, out bool b) => b ? 1 : 0,
		string s => long.Parse(s, CultureInfo.InvariantCulture),
		double d => (long)d,
		_ => Convert.ToInt64(v),
	};

	static byte[] Encode(T t, object v, byte scale)
	{
		switch (t)
		{
			case T.I1: return [1, (byte)ToLong(v)];
			case T.I2: return [2, .. BitConverter.GetBytes((short)ToLong(v))];
			case T.I4: return [4, .. BitConverter.GetBytes(checked((int)ToLong(v)))];
			case T.I8: return [8, .. BitConverter.GetBytes(ToLong(v))];
			case T.Bit: return [1, (byte)(ToLong(v) != 0 ? 1 : 0)];
			case T.F4: return [4, .. BitConverter.GetBytes(Convert.ToSingle(v, CultureInfo.InvariantCulture))];
			case T.F8: return [8, .. BitConverter.GetBytes(Convert.ToDouble(v, CultureInfo.InvariantCulture))];
			case T.Dec:
				decimal d = Math.Round(Convert.ToDecimal(v, CultureInfo.InvariantCulture), scale);
				var mag = new BigInteger(Math.Abs(d) * (decimal)Math.Pow(10, scale)).ToByteArray(isUnsigned: true);
				var dec = new byte[18];
				dec[0] = 17;
				dec[1] = (byte)(d < 0 ? 0 : 1);
				mag.CopyTo(dec, 2);
				return dec;
			case T.Money:
				long m = (long)Math.Round(Convert.ToDecimal(v, CultureInfo.InvariantCulture) * 10000);
				return [8, .. BitConverter.GetBytes((int)(m >> 32)), .. BitConverter.GetBytes((uint)m)];
			case T.Date:
				var dt = v is string s ? DateTime.Parse(s, CultureInfo.InvariantCulture) : Convert.ToDateTime(v, CultureInfo.InvariantCulture);
				int days = (dt.Date - Epoch).Days;
				long ticks = (long)Math.Round(dt.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
				if (ticks >= 25920000) { days++; ticks = 0; }
				return [8, .. BitConverter.GetBytes(days), .. BitConverter.GetBytes((uint)ticks)];
			case T.Guid:
				return [16, .. (v is byte[] g ? new Guid(g) : Guid.Parse((string)v)).ToByteArray()];
			default:
				var data = v as byte[] ?? (t == T.Str ? Encoding.Unicode.GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture))
					: Encoding.UTF8.GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture)));
				var plp = new MemoryStream();
				plp.Write(BitConverter.GetBytes((ulong)data.Length));
				if (data.Length > 0)
				{
					plp.Write(BitConverter.GetBytes(data.Length));
					plp.Write(data);
				}
				plp.Write(BitConverter.GetBytes(0));
				return plp.ToArray();
		}
	}

	#endregion
}
