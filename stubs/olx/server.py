"""Stand-in for the OLX Jordan site, which can't be had here: a web server on 127.0.0.1 answering the
plug-in's search and user requests from data.json. Run: python3 server.py PORT"""
import json, os, sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlparse

DATA = json.load(open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "data.json")))
PER_PAGE = 3  # ads a search page holds


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlparse(self.path)
        query = {k: v[0] for k, v in parse_qs(url.query).items()}
        page = int(query.get("page", 1))
        ads = [a for a in DATA["ads"] if query.get("query", "").lower() in a["title"].lower()
               and query.get("category", "") in ("", a["category"])]
        users = [u for u in DATA["users"] if url.path == "/api/v1/users/%d" % u["id"]]
        if url.path == "/api/v1/offers":
            self.reply(200, ads[(page - 1) * PER_PAGE:page * PER_PAGE])
        else:
            self.reply(200, users[0]) if users else self.reply(404, None)

    def reply(self, code, data):
        body = json.dumps({"data": data}).encode()
        self.send_response(code)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


server = HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
print(server.server_port, flush=True)  # the port bound, so that 0 may ask for any free one
server.serve_forever()
