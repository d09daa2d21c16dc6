#!/usr/bin/env python3
"""Stand-in for the web lookup service at http://www.youdao.com/smartresult-xml/search.s that the
phone-number and ID-number search pages call. It answers GB2312-encoded XML from the small tables below,
whether the request comes through a proxy (full URL) or with a plain path.
Usage: server.py PORT, then point http_proxy at http://127.0.0.1:PORT."""
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlsplit

# first seven digits of a mobile number -> its home city
MOBILE = {"1380013": "北京", "1391234": "上海", "1360000": "广州", "1500000": "深圳"}
# first six digits of an ID number -> its area
AREA = {"110101": "北京市东城区", "310101": "上海市黄浦区", "440103": "广州市荔湾区", "440304": "深圳市福田区"}


def mobile(n):
    city = MOBILE.get(n[:7])
    location = "<location>%s</location>" % city if city else ""
    return '<product type="mobile"><phonenum>%s</phonenum>%s</product>' % (n, location)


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
            self.send_error(404)
            return
        xml = '<?xml version="1.0" encoding="gb2312"?><smartresult>%s</smartresult>' % answer(query.get("q", ""))
        body = xml.encode("gb2312")
        self.send_response(200)
        self.send_header("Content-Type", "text/xml; charset=gb2312")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if __name__ == "__main__":
    HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
