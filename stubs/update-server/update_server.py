#!/usr/bin/env python3
"""Stand-in for the maker's update server (not the real service).

Serves HTTP on 127.0.0.1 and answers GET .../sw_update.php?app=NAME with the version and
download URL that apps.txt names for NAME, in the comment tags the update checker reads.
An app that apps.txt does not name gets a page with no version.
Reached as a proxy: the request line carries the full URL.
Usage: python3 update_server.py [PORT]   (default 8765)
"""
import os
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlsplit

DATA = os.path.join(os.path.dirname(os.path.abspath(__file__)), "apps.txt")


def read_apps():
	apps = {}
	with open(DATA) as f:
		for line in f:
			parts = line.split()
			if len(parts) == 3:
				apps[parts[0]] = (parts[1], parts[2])
	return apps


class Handler(BaseHTTPRequestHandler):
	def do_GET(self):
		url = urlsplit(self.path)
		if not url.path.endswith("/sw_update.php"):
			self.send_error(404)
			return
		app = parse_qs(url.query).get("app", [""])[0]
		apps = read_apps()
		body = "<html><body>"
		if app in apps:
			version, download = apps[app]
			body += "<!--version_id>%s</version_id--><!--download_url>%s</download_url-->" % (version, download)
		body += "</body></html>"
		data = body.encode("utf-8")
		self.send_response(200)
		self.send_header("Content-Type", "text/html; charset=utf-8")
		self.send_header("Content-Length", str(len(data)))
		self.end_headers()
		self.wfile.write(data)


if __name__ == "__main__":
	port = int(sys.argv[1]) if len(sys.argv) > 1 else 8765
	HTTPServer(("127.0.0.1", port), Handler).serve_forever()
