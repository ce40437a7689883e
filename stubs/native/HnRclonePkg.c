/* Stand-in of the native rclone package HnRclonePkg for building and running Program: each RPC
   is handed to the rclone program ("rclone rc --loopback"), which does the work in its own
   process. A sync runs to its end at once, so its job is reported finished with rclone's result.
   A call's filters and options, which the product passes as "filter" and "opt", go to rclone as
   "_filter" and "_config", where rclone reads them. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

struct RcloneRPCResult { char *Output; int Status; };

static int last_job = 0, last_ok = 0;
static char last_error[4096];

void RcloneInitialize(void) {}
void RcloneFinalize(void) {}
void RcloneFreeString(char *str) { free(str); }

static char *quote(const char *s) {
    char *q = malloc(strlen(s) * 4 + 3), *p = q;
    *p++ = '\'';
    for (; *s; s++) { if (*s == '\'') { memcpy(p, "'\\''", 4); p += 4; } else *p++ = *s; }
    *p++ = '\''; *p = 0;
    return q;
}

static int run(const char *method, const char *input, char **output) {
    char *m = quote(method), *i = quote(input);
    char *cmd = malloc(strlen(m) + strlen(i) + 64);
    sprintf(cmd, "rclone rc --loopback %s --json %s 2>&1", m, i);
    FILE *f = popen(cmd, "r");
    size_t n = 0, cap = 4096;
    char *out = malloc(cap);
    if (f) { size_t r; while ((r = fread(out + n, 1, cap - n - 1, f)) > 0) { n += r; if (n + 1 >= cap) out = realloc(out, cap *= 2); } }
    out[n] = 0;
    int rc = f ? pclose(f) : -1;
    free(m); free(i); free(cmd);
    *output = out;
    return rc == 0;
}

static char *json_string(const char *s) {
    char *j = malloc(strlen(s) * 2 + 3), *p = j;
    *p++ = '"';
    for (; *s; s++) { if (*s == '"' || *s == '\\') *p++ = '\\'; if (*s == '\n' || *s == '\r') { *p++ = ' '; continue; } *p++ = *s; }
    *p++ = '"'; *p = 0;
    return j;
}

/* The text after the JSON value at s (a string, an object, an array or a plain word). */
static const char *skip(const char *s) {
    while (isspace((unsigned char)*s)) s++;
    if (*s == '"') { for (s++; *s && *s != '"'; s++) if (*s == '\\' && s[1]) s++; return *s ? s + 1 : s; }
    if (*s == '{' || *s == '[') {
        int depth = 0;
        do {
            if (*s == '"') { s = skip(s); continue; }
            if (*s == '{' || *s == '[') depth++;
            else if (*s == '}' || *s == ']') depth--;
            s++;
        } while (*s && depth);
        return s;
    }
    while (*s && *s != ',' && *s != '}' && *s != ']') s++;
    return s;
}

/* Calls the function for each "key":value of the JSON object at s, given the key's name (without
   quotes) and the value's text; returns the text after the object. */
static const char *members(const char *s, void (*each)(const char *, int, const char *, int, char **), char **o) {
    while (isspace((unsigned char)*s)) s++;
    if (*s != '{') return s;
    for (s++;;) {
        while (isspace((unsigned char)*s) || *s == ',') s++;
        if (*s != '"') break;
        const char *key = s + 1, *end = skip(s), *value = end;
        while (isspace((unsigned char)*value) || *value == ':') value++;
        s = skip(value);
        each(key, (int)(end - key - 1), value, (int)(s - value), o);
    }
    return *s == '}' ? s + 1 : s;
}

static void put(char **o, const char *key, int key_len, const char *value, int value_len) {
    if ((*o)[-1] != '{') *(*o)++ = ',';
    *o += sprintf(*o, "\"%.*s\":%.*s", key_len, key, value_len, value);
}

/* A filter's lists under the names rclone gives them (options/get's "filter" block); a plain flag
   such as "includeRule": true is no filter of rclone's and is left out. The product names the
   same excluded names "exclude" (001) or "filesFrom" (010): both are exclude rules. */
static void filter_member(const char *key, int len, const char *value, int value_len, char **o) {
    static const char *names[][2] = { { "exclude", "ExcludeRule" }, { "filesFrom", "ExcludeRule" }, { "include", "IncludeRule" }, { "filter", "FilterRule" } };
    if (*value != '[') return;
    for (int i = 0; i < 4; i++)
        if ((int)strlen(names[i][0]) == len && !strncasecmp(key, names[i][0], len)) { key = names[i][1]; len = (int)strlen(key); }
    put(o, key, len, value, value_len);
}

static void input_member(const char *key, int len, const char *value, int value_len, char **o) {
    if (len == 6 && !strncmp(key, "_async", 6)) return; /* the sync runs to its end at once */
    if (len == 3 && !strncmp(key, "opt", 3)) { put(o, "_config", 7, value, value_len); return; }
    if (len == 6 && !strncmp(key, "filter", 6) && *value == '{') {
        put(o, "_filter", 7, "{", 1);
        members(value, filter_member, o);
        *(*o)++ = '}';
        return;
    }
    put(o, key, len, value, value_len);
}

/* The call's input as rclone reads it: "opt" becomes "_config" and "filter" becomes "_filter";
   "_async" is dropped, since the rclone process ends with the call. */
static char *rc_input(const char *input) {
    char *out = malloc(strlen(input) * 2 + 16), *o = out;
    const char *s = input;
    while (isspace((unsigned char)*s)) s++;
    if (*s != '{') { strcpy(out, input); return out; }
    *o++ = '{';
    s = members(s, input_member, &o);
    *o++ = '}';
    *o = 0;
    return out;
}

struct RcloneRPCResult RcloneRPC(const char *method, const char *input) {
    struct RcloneRPCResult r;
    char *out = NULL;
    if (strcmp(method, "job/status") == 0) {
        char *e = json_string(last_error);
        r.Output = malloc(strlen(e) + 96);
        sprintf(r.Output, "{\"id\":%d,\"finished\":true,\"success\":%s,\"error\":%s}", last_job, last_ok ? "true" : "false", e);
        r.Status = 200;
        free(e);
        return r;
    }
    char *in = rc_input(input);
    int ok = run(method, in, &out);
    free(in);
    if (strcmp(method, "sync/sync") == 0) {
        last_job++; last_ok = ok;
        snprintf(last_error, sizeof last_error, "%s", ok ? "" : out);
        r.Output = malloc(32);
        sprintf(r.Output, "{\"jobid\":%d}", last_job);
        r.Status = 200;
        free(out);
        return r;
    }
    if (ok) { r.Output = out; r.Status = 200; return r; }
    char *e = json_string(out);
    r.Output = malloc(strlen(e) + 16);
    sprintf(r.Output, "{\"error\":%s}", e);
    r.Status = 500;
    free(e); free(out);
    return r;
}
