/*
 * Stand-in for the Windows API functions the game calls (user32, kernel32, shell32), built by
 * the build into one shared library that Win32Library maps every Windows library name to.
 * The process has one window; it keeps its title, styles, rectangle, visibility and window
 * procedure, and SendMessage/PostMessage hand messages to that procedure.
 */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <unistd.h>

#define WINDOW ((void *)0x10001)
#define GWL_WNDPROC (-4)

typedef intptr_t (*WndProc)(void *hwnd, unsigned msg, uintptr_t wparam, intptr_t lparam);
typedef int (*EnumProc)(void *hwnd, unsigned lparam);

typedef struct { int left, top, right, bottom; } Rect;

static intptr_t default_proc(void *hwnd, unsigned msg, uintptr_t wparam, intptr_t lparam) { return 0; }

static intptr_t styles[32];
static WndProc proc = default_proc;
static int visible = 1;
static char title[1024];
static uint16_t wtitle[512];
static Rect window_rect = {100, 100, 1124, 714};
static Rect work_area = {0, 0, 1920, 1040};
static int cursor_x = 400, cursor_y = 300;
static void *capture;
static unsigned last_error;

/* Appends a UTF-16 string to out as UTF-8. */
static void utf16_to_utf8(const uint16_t *s, char *out, size_t size)
{
    size_t n = 0;
    for (; s && *s && n + 4 < size; s++) {
        unsigned c = *s;
        if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000) c = 0x10000 + ((c - 0xD800) << 10) + (*++s - 0xDC00);
        if (c < 0x80) out[n++] = (char)c;
        else if (c < 0x800) { out[n++] = (char)(0xC0 | c >> 6); out[n++] = (char)(0x80 | (c & 0x3F)); }
        else if (c < 0x10000) { out[n++] = (char)(0xE0 | c >> 12); out[n++] = (char)(0x80 | ((c >> 6) & 0x3F)); out[n++] = (char)(0x80 | (c & 0x3F)); }
        else { out[n++] = (char)(0xF0 | c >> 18); out[n++] = (char)(0x80 | ((c >> 12) & 0x3F)); out[n++] = (char)(0x80 | ((c >> 6) & 0x3F)); out[n++] = (char)(0x80 | (c & 0x3F)); }
    }
    out[n] = 0;
}

void SetLastError(unsigned code) { last_error = code; errno = (int)code; }

int EnumWindows(EnumProc callback, unsigned lparam)
{
    errno = 0;
    if (!callback(WINDOW, lparam)) {
        errno = (int)last_error;
        return 0;
    }
    return 1;
}

void *GetParent(void *hwnd) { return 0; }

unsigned GetWindowThreadProcessId(void *hwnd, unsigned *pid)
{
    if (pid) *pid = hwnd == WINDOW ? (unsigned)getpid() : 0;
    return hwnd == WINDOW ? 1 : 0;
}

int IsWindow(void *hwnd) { return hwnd == WINDOW; }
void *GetActiveWindow(void) { return WINDOW; }
void *FindWindow(const char *cls, const char *name) { return 0; }
int FlashWindow(void *hwnd, long invert) { return hwnd == WINDOW; }

int SetWindowTextW(void *hwnd, const uint16_t *text)
{
    if (hwnd != WINDOW) return 0;
    size_t n = 0;
    for (; text && text[n] && n + 1 < sizeof wtitle / 2; n++) wtitle[n] = text[n];
    wtitle[n] = 0;
    utf16_to_utf8(text, title, sizeof title);
    printf("SetWindowText: %s\n", title);
    fflush(stdout);
    return 1;
}

int GetWindowTextW(void *hwnd, uint16_t *out, int max)
{
    int n = 0;
    for (; wtitle[n] && n + 1 < max; n++) out[n] = wtitle[n];
    if (max > 0) out[n] = 0;
    return n;
}

int ShellExecute(void *hwnd, const uint16_t *op, const uint16_t *file, const uint16_t *params, const uint16_t *dir, int show)
{
    char o[64], f[2048];
    utf16_to_utf8(op, o, sizeof o);
    utf16_to_utf8(file, f, sizeof f);
    printf("ShellExecute: %s %s\n", o, f);
    fflush(stdout);
    return 42;
}

intptr_t GetWindowLongPtr(void *hwnd, int index)
{
    if (index == GWL_WNDPROC) return (intptr_t)proc;
    return index < 0 && index > -32 ? styles[-index] : 0;
}

intptr_t SetWindowLongPtr(void *hwnd, int index, intptr_t value)
{
    intptr_t old = GetWindowLongPtr(hwnd, index);
    if (index == GWL_WNDPROC) proc = value ? (WndProc)value : default_proc;
    else if (index < 0 && index > -32) styles[-index] = value;
    return old;
}

/* The LONG forms: as in 64-bit Windows, they fail (ERROR_INVALID_INDEX) on the window procedure,
 * which a LONG can't hold. */
int GetWindowLong(void *hwnd, int index)
{
    if (index == GWL_WNDPROC && sizeof(void *) > sizeof(int)) { SetLastError(1413); return 0; }
    return (int)GetWindowLongPtr(hwnd, index);
}

int SetWindowLong(void *hwnd, int index, int value)
{
    if (index == GWL_WNDPROC && sizeof(void *) > sizeof(int)) { SetLastError(1413); return 0; }
    return (int)SetWindowLongPtr(hwnd, index, value);
}

int ShowWindow(void *hwnd, int cmd)
{
    int was = visible;
    visible = cmd != 0;
    return was;
}

short GetKeyState(int key) { return 0; }

intptr_t CallWindowProc(WndProc previous, void *hwnd, unsigned msg, uintptr_t wparam, intptr_t lparam)
{
    return previous ? previous(hwnd, msg, wparam, lparam) : 0;
}

unsigned SendMessage(intptr_t hwnd, unsigned msg, unsigned wparam, unsigned lparam)
{
    return (void *)hwnd == WINDOW ? (unsigned)proc(WINDOW, msg, wparam, lparam) : 0;
}

unsigned PostMessage(intptr_t hwnd, unsigned msg, uintptr_t wparam, intptr_t lparam)
{
    if ((void *)hwnd != WINDOW) return 0;
    proc(WINDOW, msg, wparam, lparam);
    return 1;
}

long GetCursorPos(int *point)
{
    point[0] = cursor_x;
    point[1] = cursor_y;
    return 1;
}

long GetWindowRect(void *hwnd, Rect *rect)
{
    *rect = window_rect;
    return 1;
}

long SetWindowPos(void *hwnd, int after, int x, int y, int cx, int cy, int flags)
{
    int w = window_rect.right - window_rect.left, h = window_rect.bottom - window_rect.top;
    if (!(flags & 1)) { w = cx; h = cy; }
    if (!(flags & 2)) { window_rect.left = x; window_rect.top = y; }
    window_rect.right = window_rect.left + w;
    window_rect.bottom = window_rect.top + h;
    return 1;
}

void *SetCapture(void *hwnd)
{
    void *old = capture;
    capture = hwnd;
    return old;
}

long ReleaseCapture(void)
{
    capture = 0;
    return 1;
}

int SystemParametersInfo(unsigned action, int param, void *out, unsigned flags)
{
    if (action == 0x30 && out) *(Rect *)out = work_area;
    return 1;
}

unsigned WinExec(const char *command, unsigned show)
{
    printf("WinExec: %s\n", command);
    fflush(stdout);
    return 33;
}

int GetSystemMetrics(int index) { return index == 0 ? 1920 : index == 1 ? 1080 : 0; }
