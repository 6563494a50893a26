# The FTP server of the tests (Debian's python3-pyftpdlib) on 127.0.0.1:2121, root the first argument:
# user enterprise/enterprise with write rights, and anonymous read access (006's GetFtpFileSize logs
# in anonymously). SIZE is answered in ASCII mode too, as Windows FTP servers do: Mono's
# FtpWebRequest asks it without switching to binary first.
import sys
from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer


class Handler(FTPHandler):
    def ftp_SIZE(self, path):
        kind, self._current_type = self._current_type, 'i'
        try:
            return FTPHandler.ftp_SIZE(self, path)
        finally:
            self._current_type = kind


authorizer = DummyAuthorizer()
authorizer.add_user('enterprise', 'enterprise', sys.argv[1], perm='elradfmwMT')
authorizer.add_anonymous(sys.argv[1])
Handler.authorizer = authorizer
FTPServer(('127.0.0.1', 2121), Handler).serve_forever()
