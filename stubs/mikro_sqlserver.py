#!/usr/bin/env python3
"""Mikro ERP SQL Server stand-in for Syrorix (not Microsoft SQL Server).

A small working replacement for the SQL Server that holds Mikro's database, for running and
testing Syrorix where no SQL Server can be had. It speaks the part of TDS that the .NET/Mono
SqlClient uses (PRELOGIN without encryption, LOGIN7, SQL batches, sp_executesql RPCs and
transaction requests), checks the login's user and password, and hands each statement on to
SQLite, in a database built from mikro_schema.sql plus an optional .sql data file.
T-SQL that SQLite lacks is rewritten: WITH (NOLOCK), SELECT TOP n, dbo.fn_VergiYuzde(x),
string '+', ISNULL, GETDATE(). Date strings are read as SQL Server reads them into datetime: ISO 8601
('2026-12-09T10:15:00') always, 'yyyy-mm-dd ...' as year-day-month under a Turkish login (--language).

    python3 stubs/mikro_sqlserver.py --port 14330 --database MikroDB_V17_DEMO \
        --user sa --password mikro [--data stubs/sample-mikro.sql] [--language Turkish]
"""
import argparse
import datetime
import decimal
import os
import re
import socketserver
import sqlite3
import struct
import tempfile
import threading
import uuid

HERE = os.path.dirname(os.path.abspath(__file__))
COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])
EPOCH = datetime.datetime(1900, 1, 1)

# Packet types
SQL_BATCH, RPC, TABULAR, ATTENTION, LOGIN7, TRANSACTION, PRELOGIN = 0x01, 0x03, 0x04, 0x06, 0x10, 0x0E, 0x12
# Tokens
DONE, DONEPROC, DONEINPROC = 0xFD, 0xFE, 0xFF
DONE_MORE, DONE_ERROR, DONE_COUNT, DONE_ATTN = 0x01, 0x02, 0x10, 0x20


def b_varchar(text):
    data = text.encode("utf-16-le")
    return bytes([len(text)]) + data


def us_varchar(text):
    return struct.pack("<H", len(text)) + text.encode("utf-16-le")


def envchange(kind, new, old):
    body = bytes([kind]) + new + old
    return bytes([0xE3]) + struct.pack("<H", len(body)) + body


def done(token, status, count=0):
    return bytes([token]) + struct.pack("<HHQ", status, 0xC1, count)


def error_token(number, message, severity=16):
    body = (struct.pack("<iBB", number, 1, severity) + us_varchar(message)
            + b_varchar("SYRORIX-STUB") + b_varchar("") + struct.pack("<i", 1))
    return bytes([0xAA]) + struct.pack("<H", len(body)) + body


# ---------------------------------------------------------------- SQLite side

def _text(b):
    return b.decode("utf-8")


def _datetime(b):
    s = b.decode("utf-8").replace("T", " ")
    for fmt in ("%Y-%m-%d %H:%M:%S.%f", "%Y-%m-%d %H:%M:%S", "%Y-%m-%d"):
        try:
            return datetime.datetime.strptime(s, fmt)
        except ValueError:
            pass
    return s


for _name in ("INT", "INTEGER", "TINYINT", "SMALLINT", "BIGINT"):
    sqlite3.register_converter(_name, lambda b: int(float(b)))
sqlite3.register_converter("BIT", lambda b: bool(int(float(b))))
sqlite3.register_converter("FLOAT", lambda b: float(b))
for _name in ("DECIMAL", "NUMERIC", "MONEY"):
    sqlite3.register_converter(_name, lambda b: decimal.Decimal(b.decode()))
for _name in ("NVARCHAR", "VARCHAR", "NCHAR", "CHAR", "TEXT"):
    sqlite3.register_converter(_name, _text)
sqlite3.register_converter("DATETIME", _datetime)

NOLOCK = re.compile(r"\bWITH\s*\(\s*NOLOCK\s*\)", re.I)
TOP = re.compile(r"^(\s*SELECT\s+)TOP\s*\(?\s*(\d+)\s*\)?", re.I)
STRING_PLUS = re.compile(r"'\s*\+|\+\s*(?=')")
YMD = re.compile(r"'(\d{4})-(\d\d)-(\d\d)((?: \d\d:\d\d:\d\d(?:\.\d{1,3})?)?)'")
ISO_T = re.compile(r"'(\d{4}-\d\d-\d\d)T(\d\d:\d\d:\d\d(?:\.\d{1,3})?)'")


def year_day_month(match):
    """'yyyy-mm-dd' under a day-month date order (Turkish): the middle part is the day."""
    year, day, month, time = match.groups()
    if not 1 <= int(month) <= 12:
        raise ValueError("The conversion of a varchar data type to a datetime data type resulted in an out-of-range value.")
    return "'%s-%s-%s%s'" % (year, month, day, time)


def rewrite(sql, day_month=False):
    """T-SQL -> SQLite, for the statements Syrorix sends."""
    if day_month:
        sql = YMD.sub(year_day_month, sql)
    sql = ISO_T.sub(r"'\1 \2'", sql)
    sql = NOLOCK.sub("", sql)
    sql = re.sub(r"\bdbo\.", "", sql, flags=re.I)
    sql = re.sub(r"\bISNULL\s*\(", "IFNULL(", sql, flags=re.I)
    sql = STRING_PLUS.sub(lambda m: m.group(0).replace("+", "||"), sql)
    top = TOP.match(sql)
    if top:
        sql = top.group(1) + sql[top.end():].rstrip().rstrip(";") + " LIMIT " + top.group(2)
    return sql


def split_statements(sql):
    """Splits a batch on ';' outside string literals."""
    parts, current, quoted = [], [], False
    for ch in sql:
        if ch == "'":
            quoted = not quoted
        if ch == ";" and not quoted:
            parts.append("".join(current))
            current = []
        else:
            current.append(ch)
    parts.append("".join(current))
    return [p for p in parts if p.strip()]


def sql_value(value):
    """Parameter value as SQLite stores it."""
    if isinstance(value, datetime.datetime):
        return value.strftime("%Y-%m-%d %H:%M:%S.") + "%03d" % (value.microsecond // 1000)
    if isinstance(value, decimal.Decimal):
        return float(value)
    return value


def open_database(path):
    conn = sqlite3.connect(path, timeout=30, isolation_level=None,
                           detect_types=sqlite3.PARSE_DECLTYPES, check_same_thread=False)

    def vergi_yuzde(pntr):
        row = conn.execute("SELECT vrg_yuzde FROM VERGI_YUZDELERI WHERE vrg_pntr = ?", (pntr,)).fetchone()
        return row[0] if row else 0.0

    conn.create_function("fn_VergiYuzde", 1, vergi_yuzde)
    conn.create_function("GETDATE", 0, lambda: sql_value(datetime.datetime.now()))
    return conn


# ---------------------------------------------------------------- results as TDS

def column_kind(values):
    kinds = {type(v) for v in values if v is not None}
    for kind in (str, bytes, datetime.datetime, decimal.Decimal, float, int, bool):
        if kind in kinds:
            return kind
    return str


def encode_value(value, kind):
    if value is None:
        return b"\xff\xff" if kind not in (bool, int, float, decimal.Decimal, datetime.datetime) else b"\x00"
    if kind is bool:
        return bytes([1, 1 if value else 0])
    if kind is float:
        return bytes([8]) + struct.pack("<d", float(value))
    if kind is decimal.Decimal:
        d = decimal.Decimal(str(value))
        scaled = int((abs(d) * 10**6).to_integral_value(decimal.ROUND_HALF_EVEN))
        return bytes([17, 0 if d < 0 else 1]) + scaled.to_bytes(16, "little")
    if kind is datetime.datetime:
        if not isinstance(value, datetime.datetime):
            value = _datetime(str(value).encode())
        delta = value - EPOCH
        ticks = round((delta.seconds + delta.microseconds / 1e6) * 300)
        return bytes([8]) + struct.pack("<iI", delta.days, ticks)
    if isinstance(value, bytes):
        value = value.decode("utf-8", "replace")
    if isinstance(value, float) and value.is_integer():
        value = int(value)
    data = str(value).encode("utf-16-le")
    return struct.pack("<H", len(data)) + data


def encode_result_rows(description, rows):
    """COLMETADATA + ROWs with ints sized per column."""
    names = [d[0] for d in description]
    kinds = [column_kind([r[i] for r in rows]) for i in range(len(names))]
    sizes = []
    meta = bytearray([0x81]) + struct.pack("<H", len(names))
    for i, (name, kind) in enumerate(zip(names, kinds)):
        meta += struct.pack("<IH", 0, 0x0001 | 0x0008)
        size = 0
        if kind is bool:
            meta += bytes([0x68, 1])
        elif kind is int:
            wide = any(r[i] is not None and not -2**31 <= int(r[i]) < 2**31 for r in rows)
            size = 8 if wide else 4
            meta += bytes([0x26, size])
        elif kind is float:
            meta += bytes([0x6D, 8])
        elif kind is decimal.Decimal:
            meta += bytes([0x6C, 17, 38, 6])
        elif kind is datetime.datetime:
            meta += bytes([0x6F, 8])
        else:
            meta += bytes([0xE7]) + struct.pack("<H", 8000) + COLLATION
        sizes.append(size)
        meta += b_varchar(name)

    out = bytearray(meta)
    for row in rows:
        out.append(0xD1)
        for i, value in enumerate(row):
            kind = kinds[i]
            if kind is int and value is not None:
                out += bytes([sizes[i]]) + int(value).to_bytes(sizes[i], "little", signed=True)
            else:
                out += encode_value(value, kind)
    return bytes(out)


# ---------------------------------------------------------------- RPC parameters

class Reader:
    def __init__(self, data, pos=0):
        self.data, self.pos = data, pos

    def take(self, n):
        chunk = self.data[self.pos:self.pos + n]
        self.pos += n
        return chunk

    def u8(self):
        return self.take(1)[0]

    def u16(self):
        return struct.unpack("<H", self.take(2))[0]

    def b_varchar(self):
        return self.take(self.u8() * 2).decode("utf-16-le")

    def at_end(self):
        return self.pos >= len(self.data)


def read_param_value(r):
    """TYPE_INFO then value of one RPC parameter."""
    t = r.u8()
    if t in (0xE7, 0xA7, 0xEF, 0xAF, 0xA5, 0xAD):  # (N)VARCHAR, (N)CHAR, VARBINARY, BINARY
        maxlen = r.u16()
        if t in (0xE7, 0xA7, 0xEF, 0xAF):
            r.take(5)
        if maxlen == 0xFFFF:  # PLP (max)
            total = struct.unpack("<Q", r.take(8))[0]
            if total == 0xFFFFFFFFFFFFFFFF:
                return None
            data = bytearray()
            while True:
                chunk = struct.unpack("<I", r.take(4))[0]
                if chunk == 0:
                    break
                data += r.take(chunk)
            raw = bytes(data)
        else:
            length = r.u16()
            if length == 0xFFFF:
                return None
            raw = r.take(length)
        if t in (0xE7, 0xEF):
            return raw.decode("utf-16-le")
        if t in (0xA7, 0xAF):
            return raw.decode("latin-1")
        return raw
    if t in (0x63, 0x23):  # NTEXT, TEXT
        r.take(4 + 5)  # max length, collation
        length = struct.unpack("<i", r.take(4))[0]
        if length == -1:
            return None
        raw = r.take(length)
        return raw.decode("utf-16-le" if t == 0x63 else "latin-1")
    if t in (0x26, 0x68, 0x6D, 0x6F, 0x24):  # INTN, BITN, FLTN, DATETIMN, GUID
        r.u8()
        length = r.u8()
        if length == 0:
            return None
        raw = r.take(length)
        if t == 0x26:
            return int.from_bytes(raw, "little", signed=True)
        if t == 0x68:
            return 1 if raw[0] else 0
        if t == 0x6D:
            return struct.unpack("<d" if length == 8 else "<f", raw)[0]
        if t == 0x24:
            return str(uuid.UUID(bytes_le=raw))
        days, ticks = struct.unpack("<iI", raw)
        return EPOCH + datetime.timedelta(days=days, seconds=ticks / 300.0)
    if t in (0x6C, 0x6A):  # NUMERIC, DECIMAL
        r.u8()
        r.u8()
        scale = r.u8()
        length = r.u8()
        if length == 0:
            return None
        raw = r.take(length)
        value = decimal.Decimal(int.from_bytes(raw[1:], "little")).scaleb(-scale)
        return value if raw[0] else -value
    if t in (0x38, 0x34, 0x30, 0x7F, 0x32):  # fixed INT4, INT2, INT1, INT8, BIT
        size = {0x38: 4, 0x34: 2, 0x30: 1, 0x7F: 8, 0x32: 1}[t]
        return int.from_bytes(r.take(size), "little", signed=t != 0x30)
    raise ValueError("Desteklenmeyen parametre tipi 0x%02X" % t)


def parse_rpc(payload):
    r = Reader(payload)
    name_len = r.u16()
    if name_len == 0xFFFF:
        proc = r.u16()
        if proc != 10:
            raise ValueError("Yalnızca sp_executesql desteklenir (proc %d)" % proc)
    else:
        r.take(name_len * 2)
    r.u16()  # option flags
    values = []
    while not r.at_end():
        name = r.b_varchar()
        r.u8()  # status flags
        values.append((name, read_param_value(r)))
    statement = values[0][1]
    params = {name.lstrip("@"): sql_value(value) for name, value in values[2:]}
    return statement, params


# ---------------------------------------------------------------- the server

class TdsHandler(socketserver.BaseRequestHandler):
    def setup(self):
        self.conn = None
        self.descriptor = 0

    def finish(self):
        if self.conn is not None:
            if self.conn.in_transaction:
                self.conn.execute("ROLLBACK")
            self.conn.close()

    def read_message(self):
        data, ptype = bytearray(), None
        while True:
            header = self.recv_exact(8)
            if header is None:
                return None, None
            ptype, status, length = header[0], header[1], struct.unpack(">H", header[2:4])[0]
            body = self.recv_exact(length - 8)
            if body is None:
                return None, None
            data += body
            if status & 0x01:
                return ptype, bytes(data)

    def recv_exact(self, n):
        buf = bytearray()
        while len(buf) < n:
            chunk = self.request.recv(n - len(buf))
            if not chunk:
                return None
            buf += chunk
        return bytes(buf)

    def send(self, ptype, payload):
        size = self.server.packet_size - 8
        chunks = [payload[i:i + size] for i in range(0, len(payload), size)] or [b""]
        for index, chunk in enumerate(chunks):
            status = 0x01 if index == len(chunks) - 1 else 0x00
            self.request.sendall(struct.pack(">BBHHBB", ptype, status, len(chunk) + 8, 0, index + 1 & 0xFF, 0) + chunk)

    def handle(self):
        while True:
            ptype, data = self.read_message()
            if ptype is None:
                return
            if ptype == PRELOGIN:
                self.send(TABULAR, self.prelogin())
            elif ptype == LOGIN7:
                reply, ok = self.login(data)
                self.send(TABULAR, reply)
                if not ok:
                    return
            elif ptype == SQL_BATCH:
                skip = struct.unpack("<I", data[:4])[0]
                self.send(TABULAR, self.run_batch(data[skip:].decode("utf-16-le"), {}, rpc=False))
            elif ptype == RPC:
                skip = struct.unpack("<I", data[:4])[0]
                try:
                    statement, params = parse_rpc(data[skip:])
                except Exception as ex:  # noqa: BLE001 - reported to the client
                    self.send(TABULAR, error_token(50000, str(ex)) + done(DONEPROC, DONE_ERROR))
                    continue
                self.send(TABULAR, self.run_batch(statement, params, rpc=True))
            elif ptype == TRANSACTION:
                skip = struct.unpack("<I", data[:4])[0]
                self.send(TABULAR, self.transaction(struct.unpack("<H", data[skip:skip + 2])[0]))
            elif ptype == ATTENTION:
                self.send(TABULAR, done(DONE, DONE_ATTN))

    def prelogin(self):
        options = [(0x00, bytes([15, 0, 0x07, 0xD0, 0, 0])), (0x01, bytes([0x02])), (0x02, b"\x00"),
                   (0x03, struct.pack(">I", threading.get_ident() & 0xFFFFFFFF)), (0x04, b"\x00")]
        offset = len(options) * 5 + 1
        head, body = bytearray(), bytearray()
        for token, value in options:
            head += struct.pack(">BHH", token, offset + len(body), len(value))
            body += value
        return bytes(head) + b"\xff" + bytes(body)

    def login(self, data):
        def field(pos):
            ib, cch = struct.unpack("<HH", data[pos:pos + 4])
            return data[ib:ib + cch * 2]

        user = field(40).decode("utf-16-le")
        raw = field(44)
        password = bytes((((b ^ 0xA5) << 4) & 0xF0) | ((b ^ 0xA5) >> 4) for b in raw).decode("utf-16-le")
        database = field(68).decode("utf-16-le") or self.server.database
        if user != self.server.user or password != self.server.password:
            return error_token(18456, "Login failed for user '%s'." % user, 14) + done(DONE, DONE_ERROR), False
        if database.lower() != self.server.database.lower():
            return (error_token(4060, "Cannot open database \"%s\" requested by the login. The login failed." % database, 11)
                    + done(DONE, DONE_ERROR)), False

        self.conn = open_database(self.server.db_path)
        ack_body = (bytes([1]) + struct.pack(">I", 0x74000004) + b_varchar("Microsoft SQL Server")
                    + bytes([15, 0, 0x07, 0xD0]))
        size = str(self.server.packet_size)
        reply = (envchange(1, b_varchar(self.server.database), b_varchar("master"))
                 + envchange(7, bytes([5]) + COLLATION, b"\x00")
                 + envchange(2, b_varchar(self.server.language), b_varchar(""))
                 + bytes([0xAD]) + struct.pack("<H", len(ack_body)) + ack_body
                 + envchange(4, b_varchar(size), b_varchar(size))
                 + done(DONE, 0))
        return reply, True

    def transaction(self, request):
        old = struct.pack("<Q", self.descriptor)
        try:
            if request == 5:
                self.conn.execute("BEGIN IMMEDIATE")
                self.descriptor += 1
                return envchange(8, bytes([8]) + struct.pack("<Q", self.descriptor), b"\x00") + done(DONE, 0)
            if request in (7, 8):
                if self.conn.in_transaction:
                    self.conn.execute("COMMIT" if request == 7 else "ROLLBACK")
                return envchange(9 if request == 7 else 10, b"\x00", bytes([8]) + old) + done(DONE, 0)
        except sqlite3.Error as ex:
            return error_token(50000, str(ex)) + done(DONE, DONE_ERROR)
        return error_token(50000, "Desteklenmeyen işlem isteği %d" % request) + done(DONE, DONE_ERROR)

    def run_batch(self, sql, params, rpc):
        token = DONEINPROC if rpc else DONE
        out = bytearray()
        statements = split_statements(sql)
        for index, statement in enumerate(statements):
            last = index == len(statements) - 1
            more = 0 if last and not rpc else DONE_MORE
            if re.match(r"\s*SET\s", statement, re.I):
                out += done(token, more)
                continue
            try:
                cursor = self.conn.execute(rewrite(statement, self.server.language == "Turkish"), params)
                rows = cursor.fetchall()
                description, changes = cursor.description, cursor.rowcount
            except (sqlite3.Error, ValueError, OverflowError) as ex:
                out += error_token(50000, "%s (SQL: %s)" % (ex, statement.strip()[:300]))
                out += done(token, more | DONE_ERROR)
                continue
            if description:
                out += encode_result_rows(description, rows)
                out += done(token, more | DONE_COUNT, len(rows))
            else:
                out += done(token, more | DONE_COUNT, max(changes, 0))
        if not statements:
            out += done(token, 0 if not rpc else DONE_MORE)
        if rpc:
            out += bytes([0x79]) + struct.pack("<i", 0) + done(DONEPROC, 0)
        return bytes(out)


class Server(socketserver.ThreadingTCPServer):
    daemon_threads = True
    allow_reuse_address = True


def main():
    parser = argparse.ArgumentParser(description="Mikro ERP SQL Server stand-in (TDS over SQLite)")
    parser.add_argument("--port", type=int, default=14330)
    parser.add_argument("--database", default="MikroDB_V17_DEMO")
    parser.add_argument("--user", default="sa")
    parser.add_argument("--password", default="mikro")
    parser.add_argument("--data", help=".sql file with the data to load after the schema")
    parser.add_argument("--language", default="us_english", choices=["us_english", "Turkish"],
                        help="the login's language: Turkish reads 'yyyy-mm-dd' date strings day-month")
    args = parser.parse_args()

    workdir = tempfile.mkdtemp(prefix="mikro-stub-")
    db_path = os.path.join(workdir, "mikro.db")
    conn = sqlite3.connect(db_path)
    conn.execute("PRAGMA journal_mode=WAL")
    with open(os.path.join(HERE, "mikro_schema.sql"), encoding="utf-8") as f:
        conn.executescript(f.read())
    if args.data:
        with open(args.data, encoding="utf-8") as f:
            conn.executescript(f.read())
    conn.commit()
    conn.close()

    server = Server(("127.0.0.1", args.port), TdsHandler)
    server.db_path, server.database = db_path, args.database
    server.user, server.password = args.user, args.password
    server.language = args.language
    server.packet_size = 4096
    print("Mikro SQL Server stand-in: 127.0.0.1,%d database %s" % (args.port, args.database), flush=True)
    try:
        server.serve_forever()
    finally:
        for name in os.listdir(workdir):
            os.remove(os.path.join(workdir, name))
        os.rmdir(workdir)


if __name__ == "__main__":
    main()
