# Stand-in for the Hotel-Spider server.
import re
from http.server import BaseHTTPRequestHandler, HTTPServer

class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        hotel = re.search(r"HotelCode='(\w*)'", self.rfile.read(int(self.headers['Content-Length'])).decode())[1]
        plans = ''.join(f'<RatePlan RatePlanCode="{code}" RatePlanName="{name}"/>' for code, name in re.findall(f'^{hotel};(.*);(.*)$', open('stubs/rateplans.txt').read(), re.M))
        self.send_response(200); self.end_headers()
        self.wfile.write(f'<OTA_HotelRatePlanRS>{"<Success/>" + plans if plans else "<Errors/>"}</OTA_HotelRatePlanRS>'.encode())

HTTPServer(('127.0.0.1', 8089), Handler).serve_forever()
