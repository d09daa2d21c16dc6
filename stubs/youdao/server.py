#!/usr/bin/env python3
"""Stand-in for the lookup service http://www.youdao.com/smartresult-xml/search.s: GB2312 XML from the
tables below. Usage: server.py PORT (0: a free one); it prints the port."""
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlsplit

MOBILE = {"1380013": "北京", "1391234": "上海", "1500000": "深圳"}  # first seven digits -> city
AREA = {"110101": "北京市东城区", "310101": "上海市黄浦区", "440304": "深圳市福田区"}  # first six digits -> area


def mobile(n):
    city = MOBILE.get(n[:7])
    return '<product type="mobile"><phonenum>%s</phonenum>%s</product>' % (n, "<location>%s</location>" % city if city else "")


def identity(n):
    area = AREA.get(n[:6]) if n.isdigit() and len(n) in (15, 18) else None
    if not area:
        return '<product type="identitycard"></product>'
    birthday, sex = (n[6:14], n[16]) if len(n) == 18 else ("19" + n[6:12], n[14])
    return ('<product type="identitycard"><code>%s</code><location>%s</location><birthday>%s</birthday>'
            '<gender>%s</gender></product>' % (n, area, birthday, "m" if int(sex) % 2 else "f"))


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        query = {k: v[0] for k, v in parse_qs(url.query).items()}
        answer = {"mobile": mobile, "id": identity}.get(query.get("type"))
        if url.path != "/smartresult-xml/search.s" or not answer:
            return self.send_error(404)
        body = ('<?xml version="1.0" encoding="gb2312"?><smartresult>%s</smartresult>' % answer(query.get("q", ""))).encode("gb2312")
        self.send_response(200)
        self.send_header("Content-Type", "text/xml; charset=gb2312")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


server = HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
print(server.server_port, flush=True)
server.serve_forever()
