#!/usr/bin/env python3
"""Syveza POS REST API stand-in for Syrorix (not the POS vendor's server).

A small working replacement for the Syveza API, for running and testing Syrorix where the vendor's
server can't be had. It serves the calls that Syrorix's Pos312ApiClient makes (all POST with JSON
bodies, a GET of the base address answers too), keeps in memory what it is sent (stocks, customers,
transfers) and answers from that and from its JSON data file (departments, groups, rayons, payments,
sale documents). Every api/integration call needs the Bearer token of a login.

    python3 stubs/syveza_api.py --port 8312 --user syrorix --password syrorix \
        [--data stubs/sample-syveza.json]
"""
import argparse
import datetime
import json
import secrets
import threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer


def parse_date(text):
    return datetime.datetime.fromisoformat(str(text).replace("Z", ""))


def stock_shape(card):
    """What setstock(s) was sent -> the Pos312Stock shape that getstock(s) answers."""
    if "Code" not in card:  # already in the Pos312Stock shape (setstock)
        return card
    code = card["Code"]
    return {
        "code": code,
        "name": card.get("Name"),
        "shortName": card.get("ShortName"),
        "unit": card.get("UnitType", 1),
        "status": bool(card.get("Active", True)),
        "scale": bool(card.get("IsScale", False)),
        "stockBarcodes": [{"barcode": p.get("Plu"), "stockCode": code, "multiplier": p.get("Multiplier", 1)}
                          for p in card.get("Plus") or []],
        "stockDepartments": [{"departmentId": d.get("departmentId"), "stockCode": code, "type": 0}
                             for d in card.get("Departments") or []],
        "stockGroups": [{"groupId": m.get("stockGroupId"), "stockCode": code} for m in card.get("Menus") or []],
        "stockPrices": [{"master": code, "isBarcode": False, "ordr": p.get("ordr"), "storeId": p.get("storeId"),
                         "startDate": p.get("validDate"), "endDate": p.get("validEndDate"),
                         "price": p.get("price"), "newPrice": p.get("price"), "deleted": False}
                        for p in card.get("Prices") or []],
        "stockRayons": [{"rayonId": c.get("menuCategoryId"), "stockCode": code}
                        for c in card.get("MenuCategories") or []],
    }


class SyvezaState:
    def __init__(self, user, password, data):
        self.user, self.password = user, password
        self.data = data
        self.tokens = set()
        self.stocks = {}
        self.customers = {}
        self.transfers = []
        self.lock = threading.Lock()


class Handler(BaseHTTPRequestHandler):
    server_version = "SyvezaStandIn/1.0"
    protocol_version = "HTTP/1.1"  # keep-alive: clients reuse their connections

    def log_message(self, fmt, *args):
        pass

    def reply(self, status, body):
        data = json.dumps(body, ensure_ascii=False).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_GET(self):
        self.reply(200, {"service": "Syveza API stand-in"})

    def do_POST(self):
        state = self.server.state
        length = int(self.headers.get("Content-Length") or 0)
        raw = self.rfile.read(length).decode("utf-8") if length else ""
        try:
            body = json.loads(raw) if raw.strip() else None
        except ValueError:
            return self.reply(400, {"message": "Geçersiz JSON"})
        path = self.path.strip("/").lower()

        if path == "api/auth/loginuser":
            body = body or {}
            if body.get("Username") == state.user and body.get("Password") == state.password:
                token = secrets.token_hex(16)
                with state.lock:
                    state.tokens.add(token)
                expires = (datetime.datetime.now() + datetime.timedelta(hours=8)).strftime("%Y-%m-%dT%H:%M:%S")
                return self.reply(200, {"authenticateResult": True, "authToken": token,
                                        "accessTokenExpireDate": expires})
            return self.reply(200, {"authenticateResult": False, "authToken": None, "accessTokenExpireDate": None})

        if not path.startswith("api/integration/"):
            return self.reply(404, {"message": "Bilinmeyen adres"})
        auth = self.headers.get("Authorization") or ""
        if not auth.startswith("Bearer ") or auth[7:] not in state.tokens:
            return self.reply(401, {"message": "Yetkisiz"})

        call = path[len("api/integration/"):]
        handler = getattr(self, "call_" + call, None)
        if handler is None:
            return self.reply(404, {"message": "Bilinmeyen çağrı: " + call})
        with state.lock:
            status, answer = handler(state, body)
        self.reply(status, answer)

    # ------------------------------------------------------------ integration calls

    def call_getdepartments(self, state, body):
        return 200, state.data.get("departments", [])

    def call_getgroups(self, state, body):
        return 200, state.data.get("groups", [])

    def call_getrayons(self, state, body):
        return 200, state.data.get("rayons", [])

    def call_getpayments(self, state, body):
        return 200, state.data.get("payments", [])

    def call_getdocuments(self, state, body):
        start, end = parse_date(body["start"]), parse_date(body["end"])
        return 200, [d for d in state.data.get("documents", []) if start <= parse_date(d["date"]) <= end]

    def call_setstock(self, state, body):
        return self.call_setstocks(state, [body])

    def call_setstocks(self, state, body):
        if not isinstance(body, list):
            return 400, {"message": "Stok listesi bekleniyor"}
        for card in body:
            stock = stock_shape(card)
            state.stocks[stock["code"]] = stock
        return 200, True

    call_setstocks2 = call_setstocks

    def call_getstocks(self, state, body):
        body = body or {}
        search = (body.get("Search") or "").lower()
        found = [s for s in state.stocks.values()
                 if not search or search in (s.get("code") or "").lower() or search in (s.get("name") or "").lower()]
        start = body.get("Start") or 0
        return 200, found[start:start + (body.get("RowCount") or 100)]

    def call_getstock(self, state, body):
        return 200, state.stocks.get(body)

    def call_addcustomer(self, state, body):
        if not body or not body.get("Id"):
            return 400, {"message": "Müşteri Id gerekli"}
        state.customers[str(body["Id"]).lower()] = body
        return 200, True

    def call_getcustomerbyid(self, state, body):
        return 200, state.customers.get(str(body).lower())

    def call_addtransfer(self, state, body):
        stores = (body or {}).get("storeList") or []
        if not stores:
            return 400, {"message": "Mağaza listesi boş"}
        state.transfers.append(body)
        print("addtransfer: stockMode=%s stores=%s" % (body.get("stockMode"), [s.get("storeMasterId") for s in stores]),
              flush=True)
        return 200, True


def main():
    parser = argparse.ArgumentParser(description="Syveza POS REST API stand-in")
    parser.add_argument("--port", type=int, default=8312)
    parser.add_argument("--user", default="syrorix")
    parser.add_argument("--password", default="syrorix")
    parser.add_argument("--data", help="JSON file: departments, groups, rayons, payments, documents")
    args = parser.parse_args()

    data = {}
    if args.data:
        with open(args.data, encoding="utf-8") as f:
            data = json.load(f)
    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    server.state = SyvezaState(args.user, args.password, data)
    print("Syveza API stand-in: http://127.0.0.1:%d/" % args.port, flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
