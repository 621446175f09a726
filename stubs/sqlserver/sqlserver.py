#!/usr/bin/env python3
"""Stand-in for SQL Server Express (127.0.0.1\\SQLEXPRESS), for the SystemSettings tools.

SQL Server can't run here. This stand-in answers SQL Browser on UDP 127.0.0.1:1434 (so the named
instance resolves to its TCP port) and speaks enough TDS for System.Data.SqlClient: prelogin
without encryption, login, SQL batch, and RPC sp_executesql. Each database is one SQLite file,
<data>/C/SQLDATA/<name>.mdf, reported as SQL Server on Windows reports it: C:\\SQLDATA\\<name>.mdf.
A Windows-form path from the client (D:\\a\\b.bak) lands under the data folder as D/a/b.bak; an
absolute path stays as it is.

It runs for real only the statements that SystemSettings.BLL.B_DBDataClear sends (whitespace aside)
and answers anything else with a SQL error:
  SELECT d.name AS DBName, f.physical_name AS FileName FROM sys.databases d JOIN sys.master_files f
    ON f.database_id = d.database_id WHERE d.database_id > 4 AND f.type = 0 ORDER BY d.name
  SELECT TABLE_SCHEMA, TABLE_NAME, COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE DATA_TYPE IN
    ('date', 'datetime', 'datetime2', 'smalldatetime') ORDER BY TABLE_SCHEMA, TABLE_NAME, ORDINAL_POSITION
                                             (in the connection's database)
  DELETE FROM [schema].[table] WHERE [column] < @date      (in the connection's database)
  BACKUP DATABASE @name TO DISK = @file                    (copies the database file)
  RESTORE DATABASE @name FROM DISK = @file WITH REPLACE    (copies the backup over it)
  DBCC SHRINKDATABASE (@name)                              (VACUUM)

Usage: sqlserver.py --port 14330 --data DIR [--seed]
--seed creates the sample databases SalesDB, StockDB and HRDB afresh, with rows dated over the
last three years.
"""
import argparse, datetime, os, re, shutil, socket, socketserver, sqlite3, struct, threading

COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])
LIST_SQL = ("SELECT d.name AS DBName, f.physical_name AS FileName FROM sys.databases d JOIN sys.master_files f "
            "ON f.database_id = d.database_id WHERE d.database_id > 4 AND f.type = 0 ORDER BY d.name")
DATE_COLUMNS_SQL = ("SELECT TABLE_SCHEMA, TABLE_NAME, COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE DATA_TYPE IN "
                    "('date', 'datetime', 'datetime2', 'smalldatetime') ORDER BY TABLE_SCHEMA, TABLE_NAME, ORDINAL_POSITION")
NAME = r"\[((?:[^\]]|\]\])+)\]"
DELETE_RE = re.compile(r"DELETE FROM %s\.%s WHERE %s < @date" % (NAME, NAME, NAME), re.I)
BACKUP_RE = re.compile(r"BACKUP DATABASE @name TO DISK = @file", re.I)
RESTORE_RE = re.compile(r"RESTORE DATABASE @name FROM DISK = @file WITH REPLACE", re.I)
SHRINK_RE = re.compile(r"DBCC SHRINKDATABASE \(@name\)", re.I)
DATE_TYPES = ("date", "datetime", "datetime2", "smalldatetime")
DATA = "."


class SqlError(Exception):
    pass


def local_path(path):
    """C:\\a\\b.mdf -> <data>/C/a/b.mdf; an absolute path stays."""
    m = re.match(r"^([A-Za-z]):[\\/](.*)$", path)
    if m:
        return os.path.join(DATA, m.group(1), *re.split(r"[\\/]+", m.group(2)))
    return path


def db_file(name):
    return local_path("C:\\SQLDATA\\%s.mdf" % name)


def databases():
    folder = os.path.dirname(db_file("x"))
    names = sorted(f[:-4] for f in os.listdir(folder) if f.endswith(".mdf")) if os.path.isdir(folder) else []
    return [[n, "C:\\SQLDATA\\%s.mdf" % n] for n in names]


def open_db(name):
    if not os.path.isfile(db_file(name)):
        raise SqlError("Database '%s' does not exist. Make sure that the name is entered correctly." % name)
    return sqlite3.connect(db_file(name))


def unbracket(s):
    return s.replace("]]", "]")


def execute(sql, params, database):
    """Runs one statement; returns (columns, rows, rowcount)."""
    sql = re.sub(r"\s+", " ", sql).strip().rstrip(";").strip()
    if sql == LIST_SQL:
        rows = databases()
        return ["DBName", "FileName"], rows, len(rows)
    if sql == DATE_COLUMNS_SQL:
        with open_db(database) as con:
            rows = []
            for (table,) in con.execute("SELECT name FROM sqlite_master WHERE type = 'table' ORDER BY name"):
                for col in con.execute('PRAGMA table_info("%s")' % table.replace('"', '""')):
                    if col[2].split("(")[0].strip().lower() in DATE_TYPES:
                        rows.append(["dbo", table, col[1]])
        return ["TABLE_SCHEMA", "TABLE_NAME", "COLUMN_NAME"], rows, len(rows)
    m = DELETE_RE.fullmatch(sql)
    if m and "@date" in params:
        table, column = unbracket(m.group(2)), unbracket(m.group(3))
        con = open_db(database)
        try:
            with con:
                cur = con.execute('DELETE FROM "%s" WHERE "%s" < ?' % (table.replace('"', '""'), column.replace('"', '""')),
                                  (params["@date"].strftime("%Y-%m-%d %H:%M:%S"),))
            return None, None, cur.rowcount
        except sqlite3.Error as e:
            raise SqlError(str(e))
        finally:
            con.close()
    if BACKUP_RE.fullmatch(sql) and "@name" in params and "@file" in params:
        open_db(params["@name"]).close()
        target = local_path(params["@file"])
        os.makedirs(os.path.dirname(target) or ".", exist_ok=True)
        shutil.copyfile(db_file(params["@name"]), target)
        return None, None, 0
    if RESTORE_RE.fullmatch(sql) and "@name" in params and "@file" in params:
        source = local_path(params["@file"])
        if not os.path.isfile(source):
            raise SqlError("Cannot open backup device '%s'. Operating system error 2." % params["@file"])
        os.makedirs(os.path.dirname(db_file(params["@name"])), exist_ok=True)
        shutil.copyfile(source, db_file(params["@name"]))
        return None, None, 0
    if SHRINK_RE.fullmatch(sql) and "@name" in params:
        con = open_db(params["@name"])
        con.execute("VACUUM")
        con.close()
        return None, None, 0
    raise SqlError("The SQL Server stand-in does not run this statement: " + sql)


# ---- TDS ----

def b_varchar(s):
    return bytes([len(s)]) + s.encode("utf-16-le")


def us_varchar(s):
    return struct.pack("<H", len(s)) + s.encode("utf-16-le")


def done(token, status, count, command=0):
    return struct.pack("<BHHQ", token, status, command, count)


def error_token(msg):
    body = struct.pack("<iBB", 50000, 1, 16) + us_varchar(msg) + b_varchar("SQLEXPRESS") + b_varchar("") + struct.pack("<i", 1)
    return b"\xAA" + struct.pack("<H", len(body)) + body


def result_tokens(columns, rows, count):
    if columns is None:
        return b"", count
    out = b"\x81" + struct.pack("<H", len(columns))
    for c in columns:
        out += struct.pack("<IH", 0, 1) + b"\xE7" + struct.pack("<H", 8000) + COLLATION + b_varchar(c)
    for row in rows:
        out += b"\xD1" + b"".join(struct.pack("<H", len(str(v)) * 2) + str(v).encode("utf-16-le") for v in row)
    return out, len(rows)


def envchange(kind, new, old):
    body = bytes([kind]) + new + old
    return b"\xE3" + struct.pack("<H", len(body)) + body


class Reader:
    def __init__(self, data, pos=0):
        self.data, self.pos = data, pos

    def take(self, n):
        v = self.data[self.pos:self.pos + n]
        self.pos += n
        return v

    def unpack(self, fmt):
        return struct.unpack(fmt, self.take(struct.calcsize(fmt)))[0]

    def value(self):
        """One RPC parameter: TYPE_INFO and its value."""
        t = self.unpack("<B")
        if t in (0xE7, 0xEF):  # nvarchar, nchar
            maxlen = self.unpack("<H")
            self.take(5)
            if maxlen == 0xFFFF:
                total = self.unpack("<Q")
                if total == 0xFFFFFFFFFFFFFFFF:
                    return None
                data = b""
                while True:
                    n = self.unpack("<I")
                    if n == 0:
                        break
                    data += self.take(n)
                return data.decode("utf-16-le")
            n = self.unpack("<H")
            return None if n == 0xFFFF else self.take(n).decode("utf-16-le")
        if t == 0x26:  # intn
            self.take(1)
            n = self.unpack("<B")
            return int.from_bytes(self.take(n), "little", signed=True) if n else None
        if t == 0x6F:  # datetimen
            self.take(1)
            n = self.unpack("<B")
            if n == 0:
                return None
            days, ticks = struct.unpack("<iI", self.take(8))
            return datetime.datetime(1900, 1, 1) + datetime.timedelta(days=days, seconds=ticks / 300.0)
        raise SqlError("The SQL Server stand-in does not take parameters of TDS type 0x%02X" % t)


class Handler(socketserver.BaseRequestHandler):
    def read_message(self):
        data, kind = b"", None
        while True:
            header = self.recv(8)
            if header is None:
                return None, None
            kind, status, length = header[0], header[1], struct.unpack(">H", header[2:4])[0]
            data += self.recv(length - 8)
            if status & 0x01:
                return kind, data

    def recv(self, n):
        buf = b""
        while len(buf) < n:
            chunk = self.request.recv(n - len(buf))
            if not chunk:
                return None
            buf += chunk
        return buf

    def send(self, payload):
        size, packet_id = 4096 - 8, 1
        chunks = [payload[i:i + size] for i in range(0, len(payload), size)] or [b""]
        for i, chunk in enumerate(chunks):
            last = i == len(chunks) - 1
            self.request.sendall(struct.pack(">BBHHBB", 0x04, 1 if last else 0, len(chunk) + 8, 0, packet_id % 256, 0) + chunk)
            packet_id += 1

    def handle(self):
        self.database = "master"
        while True:
            kind, data = self.read_message()
            if kind is None:
                return
            if kind == 0x12:
                self.send(self.prelogin())
            elif kind == 0x10:
                self.send(self.login(data))
            elif kind == 0x01:
                self.send(self.run(data[struct.unpack("<I", data[:4])[0]:].decode("utf-16-le"), {}, False))
            elif kind == 0x03:
                self.send(self.rpc(data))
            elif kind == 0x06:
                self.send(done(0xFD, 0x20, 0))

    def prelogin(self):
        options = [(0, bytes([15, 0, 0x07, 0xD0, 0, 0])), (1, b"\x02"), (2, b"\x00"), (3, b"\0\0\0\0"), (4, b"\x00")]
        head_len = 5 * len(options) + 1
        head, body = b"", b""
        for token, value in options:
            head += struct.pack(">BHH", token, head_len + len(body), len(value))
            body += value
        return head + b"\xFF" + body

    def login(self, data):
        offset, length = struct.unpack("<HH", data[68:72])
        if length:
            self.database = data[offset:offset + 2 * length].decode("utf-16-le")
        ack = b"\x01" + bytes([0x74, 0x00, 0x00, 0x04]) + b_varchar("Microsoft SQL Server") + bytes([15, 0, 0x07, 0xD0])
        return (envchange(1, b_varchar(self.database), b_varchar("master"))
                + envchange(7, bytes([5]) + COLLATION, b"\x00")
                + b"\xAD" + struct.pack("<H", len(ack)) + ack
                + envchange(4, b_varchar("4096"), b_varchar("4096"))
                + done(0xFD, 0, 0))

    def rpc(self, data):
        r = Reader(data, struct.unpack("<I", data[:4])[0])
        if r.unpack("<H") != 0xFFFF or r.unpack("<H") != 10:
            return error_token("The SQL Server stand-in runs only sp_executesql.") + done(0xFD, 0x02, 0)
        r.take(2)
        try:
            values = []
            while r.pos < len(data):
                name = r.take(r.unpack("<B") * 2).decode("utf-16-le")
                r.take(1)
                values.append((name, r.value()))
            params = {name: value for name, value in values[2:]}
            return self.run(values[0][1], params, True)
        except SqlError as e:
            return error_token(str(e)) + done(0xFD, 0x02, 0)

    def run(self, sql, params, in_proc):
        try:
            tokens, count = result_tokens(*execute(sql, params, self.database))
            command = 0xC1 if tokens else 0xC4
        except (SqlError, OSError, sqlite3.Error) as e:
            return error_token(str(e)) + done(0xFD, 0x02, 0)
        if in_proc:
            return tokens + done(0xFF, 0x10, count, command) + b"\x79" + struct.pack("<i", 0) + done(0xFE, 0, 0)
        return tokens + done(0xFD, 0x10, count, command)


def browser(port):
    sock = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
    sock.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
    sock.bind(("127.0.0.1", 1434))
    reply = ("ServerName;%s;InstanceName;SQLEXPRESS;IsClustered;No;Version;15.0.2000.5;tcp;%d;;"
             % (socket.gethostname(), port)).encode("ascii")
    while True:
        data, addr = sock.recvfrom(1024)
        if data[:1] in (b"\x03", b"\x04"):
            sock.sendto(b"\x05" + struct.pack("<H", len(reply)) + reply, addr)


def seed():
    """Dated tables hold (id, name, date, qty), a row every step days back over three years."""
    today = datetime.datetime.now().replace(hour=0, minute=0, second=0, microsecond=0)
    samples = {
        "SalesDB": [("Orders", "OrderID INTEGER, Customer NVARCHAR(50), OrderDate DATETIME, Amount INTEGER", 7),
                    ("Customers", "CustomerID INTEGER, Name NVARCHAR(50)", 0)],
        "StockDB": [("StockMove", "MoveID INTEGER, Item NVARCHAR(50), MoveDate DATETIME, Qty INTEGER", 10)],
        "HRDB": [("Attendance", "AttendID INTEGER, Employee NVARCHAR(50), CheckIn DATETIME, Hours INTEGER", 14)],
    }
    for name, tables in samples.items():
        path = db_file(name)
        os.makedirs(os.path.dirname(path), exist_ok=True)
        if os.path.exists(path):
            os.remove(path)
        con = sqlite3.connect(path)
        for table, columns, step in tables:
            con.execute("CREATE TABLE %s (%s)" % (table, columns))
            if not step:
                con.executemany("INSERT INTO %s VALUES (?, ?)" % table, [(i, "%s %d" % (table, i)) for i in range(1, 4)])
                continue
            con.executemany("INSERT INTO %s VALUES (?, ?, ?, ?)" % table,
                            [(i, "%s %d" % (table, i), (today - datetime.timedelta(days=i * step)).strftime("%Y-%m-%d %H:%M:%S"), i)
                             for i in range(1, 1096 // step + 1)])
        con.commit()
        con.close()


def main():
    global DATA
    parser = argparse.ArgumentParser(description="SQL Server Express stand-in")
    parser.add_argument("--port", type=int, default=14330)
    parser.add_argument("--data", required=True)
    parser.add_argument("--seed", action="store_true")
    args = parser.parse_args()
    DATA = os.path.abspath(args.data)
    if args.seed:
        seed()
    threading.Thread(target=browser, args=(args.port,), daemon=True).start()
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    socketserver.ThreadingTCPServer.daemon_threads = True
    with socketserver.ThreadingTCPServer(("127.0.0.1", args.port), Handler) as server:
        print("SQL Server stand-in on 127.0.0.1:%d (SQLEXPRESS), data in %s" % (args.port, DATA), flush=True)
        server.serve_forever()


if __name__ == "__main__":
    main()
