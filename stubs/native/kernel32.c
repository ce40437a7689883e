/* Stand-in of the Win32 KERNEL32 profile (ini file) and library-loading calls for building and running Program under Mono:
   GetPrivateProfileStringW / GetPrivateProfileIntW / WritePrivateProfileStringW / GetPrivateProfileSectionNames read and
   write real ini files (UTF-8, "[section]" and "key=value" lines, names compared without case, Windows paths accepted) as Windows does. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>
#include <stdint.h>
#include <dirent.h>

typedef uint16_t wchar;

static char *utf8(const wchar *w) {
    if (!w) return NULL;
    size_t n = 0; while (w[n]) n++;
    char *s = malloc(n * 3 + 1), *p = s;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = w[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n) c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00);
        if (c < 0x80) *p++ = c;
        else if (c < 0x800) { *p++ = 0xC0 | c >> 6; *p++ = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { *p++ = 0xE0 | c >> 12; *p++ = 0x80 | (c >> 6 & 0x3F); *p++ = 0x80 | (c & 0x3F); }
        else { *p++ = 0xF0 | c >> 18; *p++ = 0x80 | (c >> 12 & 0x3F); *p++ = 0x80 | (c >> 6 & 0x3F); *p++ = 0x80 | (c & 0x3F); }
    }
    *p = 0;
    return s;
}

/* Copies UTF-8 text into a UTF-16 buffer of size chars (truncating like Windows); returns chars copied. */
static uint32_t to_wide(const char *s, wchar *out, uint32_t size) {
    uint32_t n = 0;
    if (!out || !size) return 0;
    while (*s && n + 1 < size) {
        const unsigned char *u = (const unsigned char *)s; uint32_t c; int len;
        if (u[0] < 0x80) { c = u[0]; len = 1; }
        else if (u[0] < 0xE0) { c = (u[0] & 0x1F) << 6 | (u[1] & 0x3F); len = 2; }
        else if (u[0] < 0xF0) { c = (u[0] & 0x0F) << 12 | (u[1] & 0x3F) << 6 | (u[2] & 0x3F); len = 3; }
        else { c = (u[0] & 0x07) << 18 | (u[1] & 0x3F) << 12 | (u[2] & 0x3F) << 6 | (u[3] & 0x3F); len = 4; }
        if (c >= 0x10000) { if (n + 2 >= size) break; c -= 0x10000; out[n++] = 0xD800 + (c >> 10); out[n++] = 0xDC00 + (c & 0x3FF); }
        else out[n++] = c;
        s += len;
    }
    out[n] = 0;
    return n;
}

/* A file name as UTF-8, with Windows' backslashes as slashes. */
static char *path_of(const wchar *file) {
    char *f = utf8(file);
    for (char *p = f; p && *p; p++) if (*p == '\\') *p = '/';
    return f;
}

static char *trim(char *s) {
    while (isspace((unsigned char)*s)) s++;
    char *e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1])) *--e = 0;
    return s;
}

/* Reads the file's lines (without line ends); returns their count, or -1 when the file is missing. */
static int read_lines(const char *path, char ***lines) {
    FILE *f = fopen(path, "rb");
    if (!f) { *lines = NULL; return -1; }
    int n = 0, cap = 16; char *line = NULL; size_t len = 0; ssize_t r;
    *lines = malloc(cap * sizeof(char *));
    while ((r = getline(&line, &len, f)) >= 0) {
        while (r > 0 && (line[r - 1] == '\n' || line[r - 1] == '\r')) line[--r] = 0;
        if (n == cap) *lines = realloc(*lines, (cap *= 2) * sizeof(char *));
        (*lines)[n] = strdup(n == 0 && !strncmp(line, "\xEF\xBB\xBF", 3) ? line + 3 : line);
        n++;
    }
    free(line); fclose(f);
    return n;
}

static void free_lines(char **lines, int n) { for (int i = 0; i < n; i++) free(lines[i]); free(lines); }

/* Section header name of a line, or NULL; the name is written into buf. */
static const char *section_of(const char *line, char *buf, size_t size) {
    while (isspace((unsigned char)*line)) line++;
    if (*line != '[') return NULL;
    const char *e = strchr(line, ']');
    if (!e) return NULL;
    snprintf(buf, size, "%.*s", (int)(e - line - 1), line + 1);
    return trim(buf);
}

/* Key of a "key=value" line compared with key; returns the value or NULL. */
static char *value_of(char *line, const char *key) {
    char *eq = strchr(line, '=');
    if (!eq) return NULL;
    char name[1024];
    snprintf(name, sizeof name, "%.*s", (int)(eq - line), line);
    return strcasecmp(trim(name), key) ? NULL : eq + 1;
}

/* Finds key in section: returns the line index (or -1) and sets *end to the index after the section's last entry
   (-1 when the section is missing). */
static int find(char **lines, int n, const char *app, const char *key, int *end) {
    char buf[1024]; int in = 0, at = -1;
    *end = -1;
    for (int i = 0; i < n; i++) {
        const char *sec = section_of(lines[i], buf, sizeof buf);
        if (sec) { in = !strcasecmp(sec, app); if (in) *end = i + 1; continue; }
        if (!in) continue;
        if (*trim(strcpy(buf, lines[i])) && buf[0] != ';') *end = i + 1;
        if (at < 0 && key && value_of(lines[i], key)) at = i;
    }
    return at;
}

static char *lookup(const char *app, const char *key, const char *path) {
    char **lines; int n = read_lines(path, &lines), end, at;
    char *res = NULL;
    if (n >= 0 && (at = find(lines, n, app, key, &end)) >= 0) {
        char *v = trim(value_of(lines[at], key));
        size_t l = strlen(v);
        if (l >= 2 && (v[0] == '"' || v[0] == '\'') && v[l - 1] == v[0]) { v[l - 1] = 0; v++; }
        res = strdup(v);
    }
    if (n >= 0) free_lines(lines, n);
    return res;
}

uint32_t GetPrivateProfileStringW(const wchar *app, const wchar *key, const wchar *def, wchar *out, uint32_t size, const wchar *file) {
    char *a = utf8(app), *k = utf8(key), *d = utf8(def), *f = path_of(file);
    char *v = (a && k && f) ? lookup(a, k, f) : NULL;
    uint32_t n = to_wide(v ? v : d ? trim(d) : "", out, size);
    free(a); free(k); free(d); free(f); free(v);
    return n;
}

int GetPrivateProfileIntW(const wchar *app, const wchar *key, int def, const wchar *file) {
    char *a = utf8(app), *k = utf8(key), *f = path_of(file);
    char *v = (a && k && f) ? lookup(a, k, f) : NULL;
    int r = v ? (int)strtol(v, NULL, 10) : def;
    free(a); free(k); free(f); free(v);
    return r;
}

/* A NULL value deletes the key; the file and the section are made when missing. */
int WritePrivateProfileStringW(const wchar *app, const wchar *key, const wchar *value, const wchar *file) {
    char *a = utf8(app), *k = utf8(key), *v = utf8(value), *f = path_of(file);
    int ok = 0;
    if (a && k && f) {
        char **lines; int n = read_lines(f, &lines), end;
        if (n < 0) n = 0;
        int at = find(lines, n, a, k, &end);
        char *entry = NULL;
        if (v) { entry = malloc(strlen(k) + strlen(v) + 2); sprintf(entry, "%s=%s", k, v); }
        FILE *out = (entry || at >= 0) ? fopen(f, "wb") : NULL;
        ok = !entry && at < 0;
        if (out) {
            for (int i = 0; i <= n; i++) {
                if (i == end && at < 0 && entry) fprintf(out, "%s\r\n", entry);
                if (i == n) break;
                if (i == at) { if (entry) fprintf(out, "%s\r\n", entry); }
                else fprintf(out, "%s\r\n", lines[i]);
            }
            if (end < 0 && entry) fprintf(out, "[%s]\r\n%s\r\n", a, entry);
            ok = fclose(out) == 0;
        }
        free(entry);
        free_lines(lines, n);
    }
    free(a); free(k); free(v); free(f);
    return ok;
}

/* The DLL search folder: libraries are found beside the program here, so the call only succeeds. */
int SetDllDirectoryW(const wchar *path) { return 1; }

/* Libraries named by a Windows path: a "loaded" library is the file itself, given only while the file
   exists. Its handle is a small number (its place in the table of loaded files, from 1), so that a
   caller may keep it in 32 bits; each load counts, and the last FreeLibrary of a handle lets its place go.
   A handle not in the table frees nothing. */
static char *existing(const wchar *file) {
    char *f = path_of(file);
    if (!f) return NULL;
    FILE *t = fopen(f, "rb");
    if (!t) { free(f); return NULL; }
    fclose(t);
    return f;
}
#define MAX_LIBRARIES 256
static struct { char *path; int loads; } libraries[MAX_LIBRARIES];
void *LoadLibraryW(const wchar *file) {
    char *f = existing(file);
    int i, empty = -1;
    if (!f) return NULL;
    for (i = 0; i < MAX_LIBRARIES; i++) {
        if (libraries[i].path && !strcmp(libraries[i].path, f)) { libraries[i].loads++; free(f); return (void *)(intptr_t)(i + 1); }
        if (!libraries[i].path && empty < 0) empty = i;
    }
    if (empty < 0) { free(f); return NULL; }
    libraries[empty].path = f;
    libraries[empty].loads = 1;
    return (void *)(intptr_t)(empty + 1);
}
int FreeLibrary(void *module) {
    intptr_t i = (intptr_t)module - 1;
    if (i < 0 || i >= MAX_LIBRARIES || !libraries[i].path) return 0;
    if (--libraries[i].loads == 0) { free(libraries[i].path); libraries[i].path = NULL; }
    return 1;
}
void *GetModuleHandleW(const wchar *file) { char *f = existing(file); int loaded = f != NULL; free(f); return loaded ? (void *)1 : NULL; }

/* The section names of an ini file (ANSI call), each ending in a 0, with one more 0 after the last;
   returns the characters written without that last 0. */
uint32_t GetPrivateProfileSectionNames(char *out, uint32_t size, const char *file) {
    char *f = strdup(file ? file : ""), **lines, buf[1024];
    for (char *p = f; *p; p++) if (*p == '\\') *p = '/';
    int n = read_lines(f, &lines);
    uint32_t len = 0;
    for (int i = 0; i < n; i++) {
        const char *sec = section_of(lines[i], buf, sizeof buf);
        size_t l = sec ? strlen(sec) : 0;
        if (!sec || len + l + 2 > size) continue;
        memcpy(out + len, sec, l + 1);
        len += l + 1;
    }
    if (size) out[len < size ? len : size - 1] = 0;
    if (n >= 0) free_lines(lines, n);
    free(f);
    return len;
}

/* The file of a path whose name may differ in case from the one on disk (Windows names ignore case). */
static FILE *open_nocase(char *path, const char *mode) {
    FILE *f = fopen(path, mode);
    char *slash = strrchr(path, '/');
    if (f || !slash) return f;
    *slash = 0;
    DIR *d = opendir(*path ? path : "/");
    struct dirent *e;
    while (d && (e = readdir(d)) && !f)
        if (strcasecmp(e->d_name, slash + 1) == 0) { *slash = '/'; strcpy(slash + 1, e->d_name); f = fopen(path, mode); *slash = 0; }
    if (d) closedir(d);
    *slash = '/';
    return f;
}

/* Copies a file (ANSI call, Windows paths and names in any case accepted); with fail_if_exists an existing target is kept and the call fails. */
int CopyFileA(const char *from, const char *to, int fail_if_exists) {
    char *f = strdup(from ? from : ""), *t = strdup(to ? to : ""), buf[65536];
    for (char *p = f; *p; p++) if (*p == '\\') *p = '/';
    for (char *p = t; *p; p++) if (*p == '\\') *p = '/';
    FILE *in = open_nocase(f, "rb"), *out = NULL, *old = fail_if_exists ? open_nocase(t, "rb") : NULL;
    int ok = in && !old && (out = fopen(t, "wb"));
    size_t n;
    while (ok && (n = fread(buf, 1, sizeof buf, in)) > 0) ok = fwrite(buf, 1, n, out) == n;
    if (in) fclose(in);
    if (out) fclose(out);
    if (old) fclose(old);
    free(f); free(t);
    return ok;
}
