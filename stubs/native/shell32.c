/* Stand-in of the Win32 SHELL32 call that Program makes under Mono (the KML export opening its file): ShellExecuteA hands
   the file to the desktop's opener (xdg-open), which opens it with the program the desktop associates with it; on a machine
   without one no program is associated with the file, and it answers as Windows does then (SE_ERR_NOASSOC). */
#include <spawn.h>
#include <stdint.h>
#include <stddef.h>
#include <string.h>

extern char **environ;

intptr_t ShellExecuteA(void *hwnd, const char *operation, const char *file, const char *parameters, const char *directory, int show) {
    pid_t pid;
    char path[4096];
    size_t i;
    if (!file || strlen(file) >= sizeof path) return 31; /* SE_ERR_NOASSOC */
    /* The Windows paths that Program passes are read as Mono's file calls read them: backslashes as slashes. */
    for (i = 0; (path[i] = file[i] == '\\' ? '/' : file[i]); i++);
    char *argv[] = { "xdg-open", path, NULL };
    if (posix_spawnp(&pid, "xdg-open", NULL, NULL, argv, environ) != 0) return 31;
    return 42; /* above 32: done */
}
