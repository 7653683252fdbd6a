/* Stand-in for the two kernel32.dll functions Arction.DirectXInit asks to pick its DirectX files (x86 or x64):
   it answers as Windows answers a 64-bit process on 64-bit Windows. Built into libkernel32standin.so and mapped
   for Arction.DirectXInit.dll only, entry by entry (Arction.DirectXInit.dll.config, a Mono dllmap). */
#include <string.h>

/* BOOL IsWow64Process(HANDLE hProcess, PBOOL Wow64Process): a 64-bit process is not run under WOW64. */
int IsWow64Process(void *process, int *wow64Process)
{
    (void)process;
    *wow64Process = 0;
    return 1;
}

/* UINT GetSystemWow64Directory(LPSTR lpBuffer, UINT uSize): 64-bit Windows has a WOW64 system folder. Returns the
   length copied (no terminator), or the size needed (with the terminator) when the buffer is too small. */
unsigned int GetSystemWow64Directory(char *buffer, unsigned int size)
{
    static const char folder[] = "C:\\Windows\\SysWOW64";
    unsigned int length = (unsigned int)strlen(folder);
    if (buffer == 0 || size <= length)
        return length + 1;
    memcpy(buffer, folder, length + 1);
    return length;
}
