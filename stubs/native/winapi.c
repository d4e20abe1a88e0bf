/* Stand-in for the few user32/kernel32 functions that SYMERIX.Common.WinAPI declares.
 * Linux has no Win32 windows or CBT hooks: Mono's WinForms draws its own windows,
 * so these calls only have to return as Windows would when nothing needs moving.
 * Built twice by 005's project, as libuser32.so and libkernel32.so. */
#define _GNU_SOURCE
#include <stdint.h>
#include <string.h>
#include <unistd.h>
#include <sys/syscall.h>

typedef struct { int32_t left, top, right, bottom; } RECT;
typedef intptr_t (*HOOKPROC)(int, intptr_t, intptr_t);

int SetWindowPos(intptr_t hwnd, int after, int x, int y, int cx, int cy, uint32_t flags) { return 1; }
intptr_t GetWindowLong(intptr_t hwnd, int index) { return 0; }
int GetWindowRect(intptr_t hwnd, RECT *rect) { memset(rect, 0, sizeof(RECT)); return 1; }
/* The hook is never called here; its procedure stands for the hook handle. */
intptr_t SetWindowsHookEx(int id, HOOKPROC proc, intptr_t instance, intptr_t thread) { return (intptr_t)proc; }
intptr_t CallNextHookEx(intptr_t hook, int code, intptr_t wparam, intptr_t lparam) { return 0; }
int UnhookWindowsHookEx(intptr_t hook) { return 1; }
intptr_t GetCurrentThreadId(void) { return (intptr_t)syscall(SYS_gettid); }
