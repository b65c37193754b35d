/* Stand-in for the user32.dll and shell32.dll calls of the POS client's handheld module (Windows only).
   There are no Win32 windows under Mono and the vendor's radio bridge WX.exe is not rebuilt: a message to another
   process's window goes nowhere, and launching a program reports success without starting anything (the 001
   example does WX.exe's part itself).
   Built by the EVMETOR project (gcc) as libwin32window.so; EVMETOR.dll.config and PRIVATO.dll.config map it for Mono. */
#include <stdint.h>

int PostMessage(intptr_t hwnd, int msg, int wParam, int lParam) { return hwnd != 0; }

int SendMessage(intptr_t hwnd, int msg, int wParam, int lParam) { return 0; }

int ShowWindow(intptr_t hwnd, unsigned int cmdShow) { return 0; }

int SetForegroundWindow(intptr_t hwnd) { return hwnd != 0; }

/* Values above 32 mean success to the caller. */
int ShellExecute(intptr_t hwnd, const char *op, const char *file, const char *params, const char *dir, int show)
{
    return 33;
}
