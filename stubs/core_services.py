#!/usr/bin/env python3
"""STAND-IN for the DRADATIX core services (List, Lodge, PreFill, PreLodge).

This is not the real service: the real core services can't be reached from here, so this small
replacement lets Dradatix.Core be run and tested. It serves SOAP 1.2 over HTTPS on localhost only,
reads text and MTOM requests, keeps lodged documents in memory, and answers with SBDM replies or
SOAP faults. It does not verify signatures; it only checks that a wsse:Security header holds what a
signed request carries.

  python3 stubs/core_services.py [--port 8443] [--save-requests DIR] [--unavailable-until T]

On start it makes, with openssl, what is missing of: a localhost TLS certificate and key, and a
self-signed business certificate with its private key (PKCS#12, password "business") for signing.
"""
import argparse
import base64
import datetime
import email.parser
import email.policy
import itertools
import os
import re
import ssl
import subprocess
import sys
import threading
import uuid
from urllib.parse import unquote
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

SOAP = 'http://www.w3.org/2003/05/soap-envelope'
SBDM = 'http://dradatix.gov.au/comn/sbdm.02.data'
CORE = 'http://dradatix.gov.au/comn/core.02.data'
WSSE = 'http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd'
WSU = 'http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd'
SAML2 = 'urn:oasis:names:tc:SAML:2.0:assertion'
DS = 'http://www.w3.org/2000/09/xmldsig#'
XOP = 'http://www.w3.org/2004/08/xop/include'
XMIME = 'http://www.w3.org/2005/05/xmlmime'
LIST_NS = 'http://dradatix.gov.au/stub/lodgement'
PATHS = {'/services/list.02.service': 'list', '/services/lodge.02.service': 'lodge',
         '/services/prefill.02.service': 'prefill', '/services/prelodge.02.service': 'prelodge'}
BUSINESS_PASSWORD = 'business'

ET.register_namespace('soap', SOAP)
ET.register_namespace('', SBDM)
ET.register_namespace('dx', CORE)
ET.register_namespace('wsu', WSU)
ET.register_namespace('xmime', XMIME)
ET.register_namespace('xop', XOP)


def q(ns, name):
    return '{%s}%s' % (ns, name)


def now():
    return datetime.datetime.now(datetime.timezone.utc).strftime('%Y-%m-%dT%H:%M:%SZ')


class Fault(Exception):
    def __init__(self, code, subcode, reason, available_after=None):
        Exception.__init__(self, reason)
        self.code, self.subcode, self.reason, self.available_after = code, subcode, reason, available_after


# ---------------------------------------------------------------- certificates

def ensure_certificates(folder):
    os.makedirs(folder, exist_ok=True)
    tls_cert, tls_key = os.path.join(folder, 'localhost.pem'), os.path.join(folder, 'localhost.key')
    if not (os.path.exists(tls_cert) and os.path.exists(tls_key)):
        subprocess.run(['openssl', 'req', '-x509', '-newkey', 'rsa:2048', '-nodes', '-days', '365',
                        # a subject of its own, so that Mono's trust store keeps no older one in its place
                        '-keyout', tls_key, '-out', tls_cert, '-subj', '/CN=localhost/OU=stand-in %s' % uuid.uuid4().hex,
                        '-addext', 'subjectAltName=DNS:localhost', '-addext', 'basicConstraints=critical,CA:TRUE'],
                       check=True, capture_output=True)
    p12 = os.path.join(folder, 'business.p12')
    if not os.path.exists(p12):
        key, cert = os.path.join(folder, 'business.key'), os.path.join(folder, 'business.pem')
        subprocess.run(['openssl', 'req', '-x509', '-newkey', 'rsa:2048', '-nodes', '-days', '365',
                        '-keyout', key, '-out', cert, '-subj', '/CN=Stand-in Business/O=Example Business'],
                       check=True, capture_output=True)
        # 3DES and SHA-1 so that Mono can read the file
        subprocess.run(['openssl', 'pkcs12', '-export', '-in', cert, '-inkey', key, '-out', p12,
                        '-passout', 'pass:' + BUSINESS_PASSWORD, '-certpbe', 'PBE-SHA1-3DES',
                        '-keypbe', 'PBE-SHA1-3DES', '-macalg', 'SHA1'], check=True, capture_output=True)
    return tls_cert, tls_key


# ---------------------------------------------------------------- reading requests

def mime_headers(head):
    return email.parser.BytesHeaderParser(policy=email.policy.HTTP).parsebytes(head + b'\r\n\r\n')


def parse_mime(content_type, body):
    """Splits a multipart/related body into its root XML and a map of Content-ID to bytes.
    Mono puts the MIME headers (boundary, start) at the start of the body, not in HTTP."""
    if 'boundary=' not in content_type:
        head, _, body = body.partition(b'\r\n\r\n')
        content_type = mime_headers(head)['Content-Type'] or ''
    params = dict((k.lower(), v.strip('"')) for k, v in re.findall(r';\s*([\w-]+)="?([^";]*)"?', content_type))
    delimiter = b'--' + params['boundary'].encode()
    parts = {}
    root = None
    for chunk in body.split(delimiter)[1:]:
        if chunk.startswith(b'--'):
            break
        head, _, content = chunk.lstrip(b'\r\n').partition(b'\r\n\r\n')
        if content.endswith(b'\r\n'):
            content = content[:-2]
        headers = mime_headers(head)
        cid = (headers['Content-ID'] or '').strip().strip('<>')
        parts[cid] = content
        if root is None and (not params.get('start') or params['start'].strip('<>') == cid):
            root = content
    return root, parts


def resolve_xop(element, parts):
    for parent in element.iter():
        for child in list(parent):
            if child.tag == q(XOP, 'Include'):
                cid = child.get('href', '').replace('cid:', '', 1)
                data = parts.get(unquote(cid), parts.get(cid, b''))
                parent.remove(child)
                parent.text = base64.b64encode(data).decode()


def text(element, *path):
    for name in path:
        if element is None:
            return None
        element = element.find(q(SBDM, name))
    return element.text if element is not None else None


def read_documents(sbdm):
    """The request's business documents, each with its instance and attachments."""
    header = sbdm.find(q(SBDM, 'StandardBusinessDocumentHeader'))
    body = sbdm.find(q(SBDM, 'StandardBusinessDocumentBody'))
    instances, attachments = {}, {}
    if body is not None:
        for bdi in body.iter(q(SBDM, 'BusinessDocumentInstance')):
            holder = bdi.find(q(SBDM, 'BusinessDocumentInstanceText'))
            instances[text(bdi, 'BusinessDocumentSequenceNumber')] = holder[0] if holder is not None and len(holder) else None
        for ai in body.iter(q(SBDM, 'AttachmentInstance')):
            binary = ai.find(q(SBDM, 'MessageAttachmentInstanceBinaryObject'))
            attachments[text(ai, 'MessageAttachmentSequenceNumber')] = (
                base64.b64decode(''.join((binary.text or '').split())), binary.get(q(XMIME, 'contentType')))
    documents = []
    for bd in header.iter(q(SBDM, 'BusinessDocument')):
        document = {'creation': text(bd, 'BusinessDocumentCreationDatetime'),
                    'uri': text(bd, 'BusinessDocumentValidationUniformResourceIdentifierText'),
                    'business_id': text(bd, 'BusinessDocumentBusinessGeneratedIdentifierText'),
                    'government_id': text(bd, 'BusinessDocumentGovernmentGeneratedIdentifierText'),
                    'instance': instances.get(text(bd, 'BusinessDocumentSequenceNumber')),
                    'attachments': []}
        for a in bd.iter(q(SBDM, 'Attachment')):
            content, content_type = attachments.get(text(a, 'MessageAttachmentSequenceNumber'), (b'', None))
            document['attachments'].append({'file_name': text(a, 'MessageAttachmentFileNameText'),
                                            'description': text(a, 'MessageAttachmentDescriptionText'),
                                            'content': content, 'content_type': content_type})
        documents.append(document)
    return documents


def check_security(envelope):
    header = envelope.find(q(SOAP, 'Header'))
    security = header.find(q(WSSE, 'Security')) if header is not None else None
    if security is None:
        return False
    if (security.find(q(WSSE, 'BinarySecurityToken')) is None or security.find(q(SAML2, 'Assertion')) is None
            or len(security.findall(q(DS, 'Signature'))) != 2):
        raise Fault('Sender', 'DRADATIX.GEN.FAULT.SECURITY.INVALID',
                    'The wsse:Security header needs a BinarySecurityToken, the assertion and two signatures.')
    return True


# ---------------------------------------------------------------- the services

class CoreServices:
    def __init__(self, unavailable_until=None):
        self.lodgements = {}          # (agency, message type) -> list of lodgements
        self.lock = threading.Lock()
        self.unavailable_until = unavailable_until

    def handle(self, service, envelope):
        if self.unavailable_until and now() < self.unavailable_until:
            raise Fault('Receiver', 'DRADATIX.GEN.FAULT.UNAVAILABLE', 'The service is unavailable.', self.unavailable_until)
        if envelope.tag != q(SOAP, 'Envelope') or envelope.find(q(SOAP, 'Body')) is None:
            raise Fault('Sender', 'DRADATIX.GEN.FAULT.MESSAGE.INVALID', 'The request is not a SOAP 1.2 envelope.')
        sbdm = envelope.find(q(SOAP, 'Body')).find(q(SBDM, 'StandardBusinessDocumentMessage'))
        if sbdm is None or sbdm.find(q(SBDM, 'StandardBusinessDocumentHeader')) is None:
            raise Fault('Sender', 'DRADATIX.GEN.FAULT.MESSAGE.INVALID', 'The request carries no StandardBusinessDocumentMessage.')
        signed = check_security(envelope)
        header = sbdm.find(q(SBDM, 'StandardBusinessDocumentHeader'))
        message_type = text(header, 'MessageTypeText')
        agency = text(header, 'Receiver', 'IdentificationDetailsIdentifierDesignationText')
        if not message_type or not agency:
            raise Fault('Sender', 'DRADATIX.GEN.FAULT.MESSAGE.INVALID', 'The message type and the receiver are required.')
        if not agency.endswith('.gov.au'):
            raise Fault('Receiver', 'DRADATIX.GEN.FAULT.AGENCY.UNKNOWN', 'No agency %s to hand the message on to.' % agency)
        documents = read_documents(sbdm)
        reply = {'events': [], 'receipt': None, 'documents': []}
        getattr(self, service)(agency, message_type, documents, reply)
        return build_reply(header, reply, signed)

    def lodge(self, agency, message_type, documents, reply):
        if not documents:
            raise Fault('Sender', 'DRADATIX.LODGE.FAULT.NO.DOCUMENT', 'A lodgement needs at least one business document.')
        receipt = {'id': str(uuid.uuid4()), 'time': now(), 'message_type': message_type, 'documents': documents}
        with self.lock:
            self.lodgements.setdefault((agency, message_type), []).append(receipt)
        reply['receipt'] = receipt
        reply['events'].append(('DRADATIX.LODGE.INFO.ACCEPTED', 'Information', '%d business document(s) lodged.' % len(documents)))

    def prelodge(self, agency, message_type, documents, reply):
        for number, document in enumerate(documents, 1):
            if document['instance'] is None or not document['uri']:
                reply['events'].append(('DRADATIX.PRELODGE.ERROR.DOCUMENT', 'Error',
                                        'Business document %d has no instance or no validation URI.' % number))
            else:
                reply['events'].append(('DRADATIX.PRELODGE.INFO.DOCUMENT', 'Information',
                                        'Business document %d can be lodged.' % number))

    def prefill(self, agency, message_type, documents, reply):
        with self.lock:
            kept = self.lodgements.get((agency, message_type), [])
            reply['documents'] = list(kept[-1]['documents']) if kept else []
        if not reply['documents']:
            reply['events'].append(('DRADATIX.PREFILL.INFO.NONE', 'Information', 'Nothing lodged for this message type.'))

    def list(self, agency, message_type, documents, reply):
        with self.lock:
            kept = [r for (a, _), receipts in self.lodgements.items() if a == agency for r in receipts]
        for receipt in kept:
            instance = ET.Element(q(LIST_NS, 'Lodgement'))
            for name, value in (('ReceiptIdentifier', receipt['id']), ('MessageType', receipt['message_type']),
                                ('LodgementDatetime', receipt['time'])):
                ET.SubElement(instance, q(LIST_NS, name)).text = value
            reply['documents'].append({'creation': receipt['time'], 'uri': LIST_NS, 'business_id': None,
                                       'government_id': receipt['id'], 'instance': instance, 'attachments': []})
        reply['events'].append(('DRADATIX.LIST.INFO.COUNT', 'Information', '%d lodgement(s) listed.' % len(kept)))


# ---------------------------------------------------------------- writing replies

def build_reply(request_header, reply, signed):
    severities = ['Error', 'Warning', 'Information']
    severity = min([item[1] for item in reply['events']] + ['Information'], key=severities.index)
    sbdm = ET.Element(q(SBDM, 'StandardBusinessDocumentMessage'))
    if signed:
        sbdm.set(q(WSU, 'Id'), 'sbdm-' + str(uuid.uuid4()))
    header = ET.SubElement(sbdm, q(SBDM, 'StandardBusinessDocumentHeader'))
    ET.SubElement(header, q(SBDM, 'MessageTypeText')).text = text(request_header, 'MessageTypeText')
    sender = request_header.find(q(SBDM, 'Receiver'))
    sender.tag = q(SBDM, 'Sender')
    header.append(sender)
    stamps = ET.SubElement(header, q(SBDM, 'MessageTimestamps'))
    for stamp in request_header.iter(q(SBDM, 'MessageTimestamp')):
        stamps.append(stamp)
    own = ET.SubElement(stamps, q(SBDM, 'MessageTimestamp'))
    ET.SubElement(own, q(SBDM, 'MessageTimestampGenerationSourceCode')).text = 'DRADATIXCore'
    ET.SubElement(own, q(SBDM, 'MessageTimestampGenerationDatetime')).text = now()
    event = ET.SubElement(header, q(SBDM, 'MessageEvent'))
    ET.SubElement(event, q(SBDM, 'MessageEventMaximumSeverityCode')).text = severity
    items = ET.SubElement(event, q(SBDM, 'MessageEventItems')) if reply['events'] else None
    for code, item_severity, description in reply['events']:
        item = ET.SubElement(items, q(SBDM, 'MessageEventItem'))
        ET.SubElement(item, q(SBDM, 'MessageEventItemErrorCode')).text = code
        ET.SubElement(item, q(SBDM, 'MessageEventItemSeverityCode')).text = item_severity
        ET.SubElement(item, q(SBDM, 'MessageEventItemShortDescription')).text = description
    if reply['receipt']:
        receipt = ET.SubElement(header, q(SBDM, 'LodgementReceipt'))
        ET.SubElement(receipt, q(SBDM, 'LodgementReceiptIdentifier')).text = reply['receipt']['id']
        ET.SubElement(receipt, q(SBDM, 'LodgementReceiptDatetime')).text = reply['receipt']['time']
    binaries = []
    if reply['documents']:
        documents = ET.SubElement(header, q(SBDM, 'BusinessDocuments'))
        body = ET.SubElement(sbdm, q(SBDM, 'StandardBusinessDocumentBody'))
        instances = ET.SubElement(body, q(SBDM, 'BusinessDocumentInstances'))
        attachment_instances = ET.Element(q(SBDM, 'AttachmentInstances'))
        attachment_numbers = itertools.count(1)
        for number, document in enumerate(reply['documents'], 1):
            bd = ET.SubElement(documents, q(SBDM, 'BusinessDocument'))
            for name, value in (('BusinessDocumentSequenceNumber', str(number)),
                                ('BusinessDocumentCreationDatetime', document['creation']),
                                ('BusinessDocumentValidationUniformResourceIdentifierText', document['uri']),
                                ('BusinessDocumentBusinessGeneratedIdentifierText', document['business_id']),
                                ('BusinessDocumentGovernmentGeneratedIdentifierText', document['government_id'])):
                if value is not None:
                    ET.SubElement(bd, q(SBDM, name)).text = value
            if document['attachments']:
                attachments = ET.SubElement(bd, q(SBDM, 'Attachments'))
            for attachment in document['attachments']:
                sequence = str(next(attachment_numbers))
                a = ET.SubElement(attachments, q(SBDM, 'Attachment'))
                ET.SubElement(a, q(SBDM, 'MessageAttachmentSequenceNumber')).text = sequence
                for name, key in (('MessageAttachmentFileNameText', 'file_name'),
                                  ('MessageAttachmentDescriptionText', 'description')):
                    if attachment[key] is not None:
                        ET.SubElement(a, q(SBDM, name)).text = attachment[key]
                ai = ET.SubElement(attachment_instances, q(SBDM, 'AttachmentInstance'))
                ET.SubElement(ai, q(SBDM, 'MessageAttachmentSequenceNumber')).text = sequence
                binary = ET.SubElement(ai, q(SBDM, 'MessageAttachmentInstanceBinaryObject'))
                if attachment['content_type']:
                    binary.set(q(XMIME, 'contentType'), attachment['content_type'])
                binaries.append((binary, attachment['content']))
            bdi = ET.SubElement(instances, q(SBDM, 'BusinessDocumentInstance'))
            ET.SubElement(bdi, q(SBDM, 'BusinessDocumentSequenceNumber')).text = str(number)
            holder = ET.SubElement(bdi, q(SBDM, 'BusinessDocumentInstanceText'))
            if document['instance'] is not None:
                holder.append(document['instance'])
        if len(attachment_instances):
            body.append(attachment_instances)
    return sbdm, binaries


def envelope_bytes(content):
    envelope = ET.Element(q(SOAP, 'Envelope'))
    ET.SubElement(envelope, q(SOAP, 'Body')).append(content)
    return ET.tostring(envelope, encoding='utf-8', xml_declaration=True)


def fault_element(fault):
    element = ET.Element(q(SOAP, 'Fault'))
    code = ET.SubElement(element, q(SOAP, 'Code'))
    ET.SubElement(code, q(SOAP, 'Value')).text = 'soap:' + fault.code
    subcode = ET.SubElement(ET.SubElement(code, q(SOAP, 'Subcode')), q(SOAP, 'Value'))
    subcode.set('xmlns:dx', CORE)
    subcode.text = 'dx:' + fault.subcode
    reason = ET.SubElement(ET.SubElement(element, q(SOAP, 'Reason')), q(SOAP, 'Text'))
    reason.set('{http://www.w3.org/XML/1998/namespace}lang', 'en')
    reason.text = fault.reason
    if fault.available_after:
        detail = ET.SubElement(element, q(SOAP, 'Detail'))
        ET.SubElement(detail, q(CORE, 'AvailableAfter')).text = fault.available_after
    return element


def encode(content, binaries, mtom):
    """Returns (content type, body): plain SOAP 1.2, or MTOM with each binary in its own part."""
    if not mtom:
        for element, data in binaries:
            element.text = base64.b64encode(data).decode()
        return 'application/soap+xml; charset=utf-8', envelope_bytes(content)
    boundary = 'uuid:' + str(uuid.uuid4())
    parts = []
    for number, (element, data) in enumerate(binaries, 1):
        cid = '%d.%s@dradatix.stub' % (number, uuid.uuid4().hex)
        ET.SubElement(element, q(XOP, 'Include')).set('href', 'cid:' + cid)
        parts.append(('<%s>' % cid, 'application/octet-stream', 'binary', data))
    root = ('<root.message@dradatix.stub>', 'application/xop+xml; charset=utf-8; type="application/soap+xml"', '8bit',
            envelope_bytes(content))
    body = b''
    for cid, content_type, encoding, data in [root] + parts:
        body += ('--%s\r\nContent-ID: %s\r\nContent-Transfer-Encoding: %s\r\nContent-Type: %s\r\n\r\n'
                 % (boundary, cid, encoding, content_type)).encode() + data + b'\r\n'
    body += ('--%s--\r\n' % boundary).encode()
    content_type = ('multipart/related; type="application/xop+xml"; boundary="%s"; start="%s"; start-info="application/soap+xml"'
                    % (boundary, root[0]))
    return content_type, body


# ---------------------------------------------------------------- HTTP

class Server(ThreadingHTTPServer):
    daemon_threads = True

    def finish_request(self, request, client_address):
        # the TLS handshake runs in the request's own thread, so a silent client holds up no other
        try:
            request = self.context.wrap_socket(request, server_side=True)
        except (ssl.SSLError, OSError):
            return
        ThreadingHTTPServer.finish_request(self, request, client_address)


class Handler(BaseHTTPRequestHandler):
    protocol_version = 'HTTP/1.1'
    counter = itertools.count(1)

    def do_POST(self):
        service = PATHS.get(self.path)
        length = int(self.headers.get('Content-Length') or 0)
        body = self.rfile.read(length)
        content_type = self.headers.get('Content-Type', '')
        mtom = content_type.startswith('multipart/related')
        if self.server.save_folder:
            name = '%04d-%s.%s' % (next(self.counter), service or 'unknown', 'mime' if mtom else 'xml')
            with open(os.path.join(self.server.save_folder, name), 'wb') as saved:
                saved.write(body)
        if service is None:
            self.send_error(404)
            return
        status = 200
        binaries = []
        try:
            try:
                if mtom:
                    root, parts = parse_mime(content_type, body)
                    envelope = ET.fromstring(root)
                    resolve_xop(envelope, parts)
                else:
                    envelope = ET.fromstring(body)
            except (ET.ParseError, KeyError, TypeError) as error:
                raise Fault('Sender', 'DRADATIX.GEN.FAULT.MESSAGE.INVALID', 'The request could not be read: %s' % error)
            content, binaries = self.server.services.handle(service, envelope)
        except Fault as fault:
            status, content = 500, fault_element(fault)
        reply_type, reply = encode(content, binaries, mtom or bool(binaries))
        self.send_response(status)
        self.send_header('Content-Type', reply_type)
        self.send_header('Content-Length', str(len(reply)))
        self.end_headers()
        self.wfile.write(reply)

    def log_message(self, format, *args):
        sys.stderr.write('core-services stand-in: %s\n' % (format % args))


def main():
    parser = argparse.ArgumentParser(description='Stand-in for the DRADATIX core services (not the real service).')
    parser.add_argument('--port', type=int, default=8443)
    parser.add_argument('--certs', default=os.path.join(os.path.dirname(os.path.abspath(__file__)), 'certs'),
                        help='folder for the TLS and business certificates (made when missing)')
    parser.add_argument('--save-requests', metavar='DIR', help='save each request as received into DIR')
    parser.add_argument('--unavailable-until', metavar='T',
                        help='answer every request with an UNAVAILABLE fault until T (yyyy-MM-ddTHH:mm:ssZ)')
    args = parser.parse_args()
    tls_cert, tls_key = ensure_certificates(args.certs)
    server = Server(('localhost', args.port), Handler)
    server.context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    server.context.load_cert_chain(tls_cert, tls_key)
    server.services = CoreServices(args.unavailable_until)
    server.save_folder = args.save_requests
    if args.save_requests:
        os.makedirs(args.save_requests, exist_ok=True)
    print('core-services stand-in listening on https://localhost:%d/services/ (certificates in %s)'
          % (args.port, args.certs), flush=True)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == '__main__':
    main()
