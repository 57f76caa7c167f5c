"""Stand-in for Lumerical's Python API (lumapi), which ships with Lumerical FDTD and drives it.

FDTD() opens no FDTD session: it prints each piece of script that it is given and keeps them in order,
runs none of them, and notes when it is closed. Each FDTD() made is kept in `sessions`.
"""

sessions = []


class FDTD:
    def __init__(self):
        self.scripts = []
        self.closed = False
        sessions.append(self)

    def eval(self, code):
        print(code, flush=True)
        self.scripts.append(code)

    def close(self):
        self.closed = True
