#!/usr/bin/env python3
"""Stand-in for the invoicing operator's SOAP API (a server that can't be had here).

A small working replacement that answers the methods the connector's client calls, in SOAP 1.1
rpc/encoded, on 127.0.0.1. API keys are not checked. Everything is kept in a store folder:

  STORE/<company_uuid>/sent/<id>/        files of an invoice the company sent, meta.json beside them
  STORE/<company_uuid>/inbound/X.xml     an invoice the company received (put there by hand), with
                                         an optional X.pdf; X.accepted marks it accepted, X.seen is
                                         written by mark_as_seen. Its id is X, its arrival the
                                         XML file's modification time.

Usage: python3 operator_api.py --port 8931 --store DIR
"""
import argparse
import base64
import datetime
import hashlib
import io
import json
import os
import threading
import xml.etree.ElementTree as ET
import zipfile
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from xml.sax.saxutils import escape
from zoneinfo import ZoneInfo

TNS = "https://secure.pelrivel.com/"
SOAP_ENV = "http://schemas.xmlsoap.org/soap/envelope/"
SOAP_ENC = "http://schemas.xmlsoap.org/soap/encoding/"
XSI = "http://www.w3.org/2001/XMLSchema-instance"
FINNISH = ZoneInfo("Europe/Helsinki")
STORE = "."
LOCK = threading.Lock()


def local(tag):
    return tag.rsplit("}", 1)[-1]


def server_time(ts=None):
    """Finnish time as yyyyMMddHHmmss, now or of a POSIX timestamp."""
    t = datetime.datetime.now(FINNISH) if ts is None else datetime.datetime.fromtimestamp(ts, FINNISH)
    return t.strftime("%Y%m%d%H%M%S")


# ---- SOAP encoding -------------------------------------------------------------------------

def decode(elem, ids, item_type=""):
    """An encoded value: href'd multi-refs are followed, arrays become lists, structs dicts."""
    href = elem.get("href")
    if href:
        elem = ids[href.lstrip("#")]
    xsi_type = elem.get("{%s}type" % XSI, item_type)
    if elem.get("{%s}nil" % XSI) == "true":
        return None
    children = list(elem)
    array_type = elem.get("{%s}arrayType" % SOAP_ENC)
    if array_type is not None:
        return [decode(c, ids, array_type.split("[")[0]) for c in children]
    if children:
        return {local(c.tag): decode(c, ids) for c in children}
    text = elem.text or ""
    if xsi_type.endswith("base64Binary"):
        return base64.b64decode(text)
    if xsi_type.endswith("boolean"):
        return text == "true"
    return text


def encode(name, value):
    """value: str, bool, int, bytes, (type name, dict) for a struct, (type name + "[]", list)."""
    if value is None:
        return '<%s xsi:nil="true"/>' % name
    if isinstance(value, bool):
        return '<%s xsi:type="xsd:boolean">%s</%s>' % (name, str(value).lower(), name)
    if isinstance(value, int):
        return '<%s xsi:type="xsd:int">%d</%s>' % (name, value, name)
    if isinstance(value, bytes):
        return '<%s xsi:type="xsd:base64Binary">%s</%s>' % (name, base64.b64encode(value).decode(), name)
    if isinstance(value, str):
        return '<%s xsi:type="xsd:string">%s</%s>' % (name, escape(value), name)
    type_name, content = value
    if type_name.endswith("[]"):
        item = type_name[:-2]
        prefix = "xsd" if item == "string" else "tns"
        items = "".join(encode("item", v if prefix == "xsd" else (item, v)) for v in content)
        return '<%s xsi:type="SOAP-ENC:Array" SOAP-ENC:arrayType="%s:%s[%d]">%s</%s>' % (
            name, prefix, item, len(content), items, name)
    fields = "".join(encode(k, v) for k, v in content.items())
    return '<%s xsi:type="tns:%s">%s</%s>' % (name, type_name, fields, name)


def envelope(body):
    return ('<?xml version="1.0" encoding="utf-8"?>'
            '<SOAP-ENV:Envelope xmlns:SOAP-ENV="%s" xmlns:SOAP-ENC="%s" xmlns:xsi="%s" '
            'xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:tns="%s">'
            '<SOAP-ENV:Body SOAP-ENV:encodingStyle="%s">%s</SOAP-ENV:Body></SOAP-ENV:Envelope>'
            % (SOAP_ENV, SOAP_ENC, XSI, TNS, SOAP_ENC, body))


# ---- invoices ------------------------------------------------------------------------------

def xml_fields(data):
    """invoice_nr, company_name, company_bid, customer_name of an invoice XML (Finvoice names)."""
    root = ET.fromstring(data)
    found = {}
    for e in root.iter():
        found.setdefault(local(e.tag).lower(), (e.text or "").strip())
    return {"invoice_nr": found.get("invoicenumber", ""),
            "company_name": found.get("sellerorganisationname", ""),
            "company_bid": found.get("sellerpartyidentifier", ""),
            "customer_name": found.get("buyerorganisationname", "")}


def expand(files):
    """(name, bytes) pairs with every ZIP replaced by its files."""
    out = []
    for name, data in files:
        if name.lower().endswith(".zip"):
            with zipfile.ZipFile(io.BytesIO(data)) as z:
                out += [(os.path.basename(n), z.read(n)) for n in z.namelist() if not n.endswith("/")]
        else:
            out.append((name, data))
    return out


def company_dir(keys, *parts):
    return os.path.join(STORE, os.path.basename(keys.get("company_uuid") or "unknown"), *parts)


def store_sent(keys, xml_name, xml_data, others):
    """Stores one sent invoice; returns its status line."""
    try:
        fields = xml_fields(xml_data)
    except ET.ParseError as e:
        return "ERROR: %s is not valid XML (%s)" % (xml_name, e)
    if not fields["invoice_nr"]:
        return "ERROR: no invoice number in %s" % xml_name
    with LOCK:
        sent = company_dir(keys, "sent")
        os.makedirs(sent, exist_ok=True)
        invoice_id = str(len(os.listdir(sent)) + 1)
        folder = os.path.join(sent, invoice_id)
        os.makedirs(folder)
    for name, data in [(xml_name, xml_data)] + others:
        with open(os.path.join(folder, os.path.basename(name)), "wb") as f:
            f.write(data)
    meta = dict(fields, id=invoice_id, time=server_time())
    with open(os.path.join(folder, "meta.json"), "w") as f:
        json.dump(meta, f)
    return "OK: invoice %s created (id %s)" % (fields["invoice_nr"], invoice_id)


def put_files(keys, files):
    """One status per file: an XML carries an invoice, other files are stored with it."""
    files = expand(files)
    others = [(n, d) for n, d in files if not n.lower().endswith(".xml")]
    statuses = []
    for name, data in files:
        status = store_sent(keys, name, data, others) if name.lower().endswith(".xml") else "OK"
        statuses.append((name, data, status))
    return statuses


def attachments(folder, names, fmt):
    out = []
    for name in sorted(names):
        with open(os.path.join(folder, name), "rb") as f:
            data = f.read()
        ext = os.path.splitext(name)[1].lower()
        kind = fmt if ext == ".xml" else "INVOICE_IMAGE" if ext == ".pdf" else ext.lstrip(".").upper()
        out.append({"attachment_type": kind, "file": data, "filename": name})
    return out


def inbound(keys):
    """The company's inbound invoices: (id, folder, meta) sorted by arrival."""
    folder = company_dir(keys, "inbound")
    if not os.path.isdir(folder):
        return []
    result = []
    for name in os.listdir(folder):
        if name.lower().endswith(".xml"):
            invoice_id = name[:-4]
            path = os.path.join(folder, name)
            with open(path, "rb") as f:
                meta = xml_fields(f.read())
            meta.update(id=invoice_id, time=server_time(os.path.getmtime(path)),
                        accepted=os.path.exists(os.path.join(folder, invoice_id + ".accepted")),
                        seen=os.path.exists(os.path.join(folder, invoice_id + ".seen")))
            result.append((invoice_id, folder, meta))
    return sorted(result, key=lambda r: r[2]["time"])


def inbound_files(folder, invoice_id):
    return [n for n in os.listdir(folder)
            if os.path.splitext(n)[0] == invoice_id and os.path.splitext(n)[1].lower() in (".xml", ".pdf")]


def sent(keys):
    folder = company_dir(keys, "sent")
    result = []
    for invoice_id in (os.listdir(folder) if os.path.isdir(folder) else []):
        with open(os.path.join(folder, invoice_id, "meta.json")) as f:
            result.append((invoice_id, os.path.join(folder, invoice_id), json.load(f)))
    return sorted(result, key=lambda r: int(r[0]))


def inbound_list(keys, keep):
    items = [{"status": "OK", "id": i, "invoice_nr": m["invoice_nr"], "company_name": m["company_name"],
              "company_bid": m["company_bid"]} for i, _, m in inbound(keys) if keep(m)]
    return ("InboundInvoiceParamsOutC[]", items or [{"status": "ERROR: NO INVOICES"}])


def between(start, end):
    return lambda m: start <= m["time"] < end


# ---- methods -------------------------------------------------------------------------------

def m_server_time():
    return server_time()


def m_invoice_put_finvoice(keys, trx):
    files = expand(list(zip(trx.get("filenames") or [], trx.get("files") or [])))
    xml = [(n, d) for n, d in files if n.lower().endswith(".xml")]
    if not xml:
        return ("InvoiceStatus", {"status": "ERROR: no XML in the transaction"})
    others = [(n, d) for n, d in files if not n.lower().endswith(".xml")]
    return ("InvoiceStatus", {"status": store_sent(keys, xml[0][0], xml[0][1], others)})


def m_invoice_put_file(keys, attachment):
    statuses = put_files(keys, [(attachment.get("filename") or "file", attachment.get("file") or b"")])
    return ("FileStatus[]", [{"status": s, "filename": n, "filehash": hashlib.sha1(d).hexdigest()}
                             for n, d, s in statuses])


def m_invoice_list_inbound_between_dates(keys, start, end):
    return inbound_list(keys, between(start, end))


def m_invoice_list_inbound_accepted_between_dates(keys, start, end):
    in_window = between(start, end)
    return inbound_list(keys, lambda m: m["accepted"] and in_window(m))


def m_invoice_list_inbound_without_marking_seen(keys, limit=None):
    return inbound_list(keys, lambda m: not m["seen"])


def m_inbound_invoice_show(keys, invoice_id, with_attachments, fmt):
    for i, folder, m in inbound(keys):
        if i == invoice_id:
            files = attachments(folder, inbound_files(folder, i), fmt) if with_attachments else []
            return ("InboundInvoiceParamsOutC", {
                "status": "OK", "id": i, "invoice_nr": m["invoice_nr"], "company_name": m["company_name"],
                "company_bid": m["company_bid"], "attachments": ("FileAttachment[]", files)})
    return ("InboundInvoiceParamsOutC", {"status": "ERROR: no inbound invoice %s" % invoice_id})


def m_get_invoice_image_as_format(keys, invoice_id, fmt):
    # Rendering to another image format is the operator's converter: the images go as stored.
    for i, folder, _ in inbound(keys):
        if i == invoice_id:
            return ("FileAttachment[]", attachments(folder, [n for n in inbound_files(folder, i)
                                                             if n.lower().endswith(".pdf")], fmt))
    for i, folder, _ in sent(keys):
        if i == invoice_id:
            return ("FileAttachment[]", attachments(folder, [n for n in os.listdir(folder)
                                                             if n.lower().endswith(".pdf")], fmt))
    return ("FileAttachment[]", [])


def m_mark_as_seen(keys, ids):
    marked = 0
    for i, folder, _ in inbound(keys):
        if i in (ids or []):
            open(os.path.join(folder, i + ".seen"), "w").close()
            marked += 1
    return "OK: %d invoice(s) marked as seen" % marked


def m_invoice_list_between_dates(keys, start, end, direction=None):
    in_window = between(start, end)
    return ("InvoiceParamsOutC[]", [{"status": "OK", "id": i, "invoice_nr": m["invoice_nr"],
                                     "customer_name": m["customer_name"]}
                                    for i, _, m in sent(keys) if in_window(m)])


def m_invoice_show(keys, invoice_id, with_attachments, fmt):
    for i, folder, m in sent(keys):
        if i == invoice_id:
            names = [n for n in os.listdir(folder) if n != "meta.json"] if with_attachments else []
            return ("InvoiceParamsOutC", {"status": "OK", "id": i, "invoice_nr": m["invoice_nr"],
                                          "customer_name": m["customer_name"],
                                          "attachments": ("FileAttachment[]", attachments(folder, names, fmt))})
    return ("InvoiceParamsOutC", {"status": "ERROR: no sent invoice %s" % invoice_id})


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        try:
            root = ET.fromstring(body)
            ids = {e.get("id"): e for e in root.iter() if e.get("id")}
            call = list(root.find("{%s}Body" % SOAP_ENV))[0]
            name = local(call.tag)
            method = globals().get("m_" + name)
            if method is None:
                raise ValueError("unknown method " + name)
            result = method(*[decode(p, ids) for p in call])
            reply, code = envelope('<tns:%sResponse>%s</tns:%sResponse>' % (name, encode("return", result), name)), 200
        except Exception as e:  # every failure is answered as a SOAP fault
            reply, code = envelope('<SOAP-ENV:Fault><faultcode>SOAP-ENV:Server</faultcode><faultstring>%s'
                                   '</faultstring></SOAP-ENV:Fault>' % escape(repr(e))), 500
        data = reply.encode("utf-8")
        self.send_response(code)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


def main():
    global STORE
    parser = argparse.ArgumentParser(description=__doc__.split("\n")[0])
    parser.add_argument("--port", type=int, default=8931)
    parser.add_argument("--store", default="operator-store")
    args = parser.parse_args()
    STORE = os.path.abspath(args.store)
    os.makedirs(STORE, exist_ok=True)
    print("operator stand-in on http://127.0.0.1:%d/ store %s" % (args.port, STORE), flush=True)
    ThreadingHTTPServer(("127.0.0.1", args.port), Handler).serve_forever()


if __name__ == "__main__":
    main()
