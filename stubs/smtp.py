"""SMTP server stand-in for the tests and the example: Debian's aiosmtpd on localhost, with
STARTTLS on a self-signed certificate for "localhost" and a login checked against the account
that the Web.config given configures (its from address and password). Each mail it receives is
saved as a .eml file in the folder given. It delivers nothing.
Use: python3 stubs/smtp.py <Web.config> <cert> <key> <folder>"""
import ssl
import sys
import threading
import time
import xml.etree.ElementTree as ET
from pathlib import Path

from aiosmtpd.controller import Controller
from aiosmtpd.smtp import AuthResult, LoginPassword

config, cert, key, folder = sys.argv[1:5]
smtp = ET.parse(config).find('system.net/mailSettings/smtp')
network = smtp.find('network')
account = LoginPassword(smtp.get('from').encode(), network.get('password').encode())


def authenticate(server, session, envelope, mechanism, auth_data):
    return AuthResult(success=auth_data == account)


class SaveToFolder:
    async def handle_DATA(self, server, session, envelope):
        Path(folder, f'{time.time_ns()}.eml').write_bytes(envelope.original_content)
        return '250 OK'


# Mono's TLS client offers only what OpenSSL's default security level refuses.
context = ssl.create_default_context(ssl.Purpose.CLIENT_AUTH)
context.load_cert_chain(cert, key)
context.minimum_version = ssl.TLSVersion.TLSv1
context.set_ciphers('DEFAULT@SECLEVEL=0')
Path(folder).mkdir(parents=True, exist_ok=True)
Controller(SaveToFolder(), hostname='localhost', port=int(network.get('port')), tls_context=context,
           require_starttls=True, authenticator=authenticate).start()
print('SMTP stand-in listening on localhost:' + network.get('port'), flush=True)
threading.Event().wait()
