/* Stand-in of DuckDB's spatial extension (which cannot be loaded here) for running Program: the one
   table function the product calls, ST_Read(path [, open_options := ['ENCODING=...']]), over dBase
   (.dbf) files. One column per field: character as VARCHAR, numeric as INTEGER/BIGINT without decimals
   and DOUBLE with them, logical as BOOLEAN, date as DATE; a blank field is NULL; deleted records are
   skipped. Text is read as ISO-8859-1 unless ENCODING says UTF-8 (or nothing). Windows paths and file
   names in any case are accepted. spatial_register adds it to a connection's database; the DuckDB C API
   comes from the libduckdb loaded from the folder of this library. */
#define _GNU_SOURCE
#include <dirent.h>
#include <dlfcn.h>
#include <locale.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* The DuckDB C API calls used (every handle as void *), and its type ids. */
#define DUCK(F) \
    F(void *, duckdb_create_table_function, (void)) \
    F(void, duckdb_destroy_table_function, (void **)) \
    F(void, duckdb_table_function_set_name, (void *, const char *)) \
    F(void, duckdb_table_function_add_parameter, (void *, void *)) \
    F(void, duckdb_table_function_add_named_parameter, (void *, const char *, void *)) \
    F(void, duckdb_table_function_set_bind, (void *, void (*)(void *))) \
    F(void, duckdb_table_function_set_init, (void *, void (*)(void *))) \
    F(void, duckdb_table_function_set_function, (void *, void (*)(void *, void *))) \
    F(int, duckdb_register_table_function, (void *, void *)) \
    F(void *, duckdb_create_logical_type, (int)) \
    F(void *, duckdb_create_list_type, (void *)) \
    F(void, duckdb_destroy_logical_type, (void **)) \
    F(void *, duckdb_bind_get_parameter, (void *, uint64_t)) \
    F(void *, duckdb_bind_get_named_parameter, (void *, const char *)) \
    F(void, duckdb_bind_add_result_column, (void *, const char *, void *)) \
    F(void, duckdb_bind_set_bind_data, (void *, void *, void (*)(void *))) \
    F(void, duckdb_bind_set_error, (void *, const char *)) \
    F(void *, duckdb_init_get_bind_data, (void *)) \
    F(void, duckdb_init_set_init_data, (void *, void *, void (*)(void *))) \
    F(void *, duckdb_function_get_bind_data, (void *)) \
    F(void *, duckdb_function_get_init_data, (void *)) \
    F(char *, duckdb_get_varchar, (void *)) \
    F(uint64_t, duckdb_get_list_size, (void *)) \
    F(void *, duckdb_get_list_child, (void *, uint64_t)) \
    F(void, duckdb_destroy_value, (void **)) \
    F(void, duckdb_free, (void *)) \
    F(void *, duckdb_data_chunk_get_vector, (void *, uint64_t)) \
    F(void, duckdb_data_chunk_set_size, (void *, uint64_t)) \
    F(void *, duckdb_vector_get_data, (void *)) \
    F(void, duckdb_vector_ensure_validity_writable, (void *)) \
    F(uint64_t *, duckdb_vector_get_validity, (void *)) \
    F(void, duckdb_validity_set_row_invalid, (uint64_t *, uint64_t)) \
    F(void, duckdb_vector_assign_string_element_len, (void *, uint64_t, const char *, uint64_t)) \
    F(uint64_t, duckdb_vector_size, (void))
#define DECLARE(ret, name, args) static ret (*name) args;
DUCK(DECLARE)
enum { T_BOOLEAN = 1, T_INTEGER = 4, T_BIGINT = 5, T_DOUBLE = 11, T_DATE = 13, T_VARCHAR = 17 };

typedef struct { char name[12]; char type; int offset, length, duck; } field;
typedef struct { char path[4096]; int latin1, nfields; long header, reclen, records; field *fields; } table;
typedef struct { FILE *f; long row; unsigned char *rec; } scan;

/* The file of a Windows path whose name may differ in case from the one on disk. */
static FILE *open_nocase(const char *name, char *path) {
    snprintf(path, 4096, "%s", name);
    for (char *p = path; *p; p++) if (*p == '\\') *p = '/';
    FILE *f = fopen(path, "rb");
    char *slash = strrchr(path, '/');
    if (f || !slash) return f;
    *slash = 0;
    DIR *d = opendir(*path ? path : "/");
    struct dirent *e;
    while (d && (e = readdir(d)) && !f)
        if (strcasecmp(e->d_name, slash + 1) == 0) { *slash = '/'; strcpy(slash + 1, e->d_name); f = fopen(path, "rb"); *slash = 0; }
    if (d) closedir(d);
    *slash = '/';
    return f;
}

static void free_table(void *p) { table *t = p; free(t->fields); free(t); }
static void free_scan(void *p) { scan *s = p; fclose(s->f); free(s->rec); free(s); }

/* Reads the file's header and field descriptors; the columns follow the fields. */
static void bind(void *info) {
    table *t = calloc(1, sizeof *t);
    void *v = duckdb_bind_get_parameter(info, 0);
    char *name = duckdb_get_varchar(v);
    FILE *f = open_nocase(name, t->path);
    duckdb_free(name);
    duckdb_destroy_value(&v);
    unsigned char h[32], d[32];
    if (!f || fread(h, 1, 32, f) != 32) {
        char msg[4200];
        snprintf(msg, sizeof msg, "ST_Read: cannot read %s", t->path);
        duckdb_bind_set_error(info, msg);
        if (f) fclose(f);
        free_table(t);
        return;
    }
    t->latin1 = 1;
    if ((v = duckdb_bind_get_named_parameter(info, "open_options"))) {
        for (uint64_t i = 0, n = duckdb_get_list_size(v); i < n; i++) {
            void *o = duckdb_get_list_child(v, i);
            char *s = duckdb_get_varchar(o);
            if (strncasecmp(s, "ENCODING=", 9) == 0) t->latin1 = !(s[9] == 0 || strcasecmp(s + 9, "UTF-8") == 0 || strcasecmp(s + 9, "UTF8") == 0);
            duckdb_free(s);
            duckdb_destroy_value(&o);
        }
        duckdb_destroy_value(&v);
    }
    t->records = h[4] | h[5] << 8 | h[6] << 16 | (long)h[7] << 24;
    t->header = h[8] | h[9] << 8;
    t->reclen = h[10] | h[11] << 8;
    t->fields = calloc((t->header - 32) / 32 + 1, sizeof *t->fields);
    for (int offset = 1; fread(d, 1, 32, f) == 32 && d[0] != 0x0D; offset += d[16]) {
        field *fd = &t->fields[t->nfields++];
        memcpy(fd->name, d, 11);
        fd->type = d[11];
        fd->offset = offset;
        fd->length = d[16];
        fd->duck = fd->type == 'N' || fd->type == 'F' ? (d[17] ? T_DOUBLE : fd->length < 10 ? T_INTEGER : fd->length < 19 ? T_BIGINT : T_DOUBLE)
            : fd->type == 'L' ? T_BOOLEAN : fd->type == 'D' ? T_DATE : T_VARCHAR;
        void *type = duckdb_create_logical_type(fd->duck);
        duckdb_bind_add_result_column(info, fd->name, type);
        duckdb_destroy_logical_type(&type);
    }
    fclose(f);
    duckdb_bind_set_bind_data(info, t, free_table);
}

static void init(void *info) {
    table *t = duckdb_init_get_bind_data(info);
    scan *s = calloc(1, sizeof *s);
    s->f = fopen(t->path, "rb");
    s->rec = malloc(t->reclen + 1);
    if (s->f) fseek(s->f, t->header, SEEK_SET);
    duckdb_init_set_init_data(info, s, free_scan);
}

/* Days from 1970-01-01 to a civil date. */
static int32_t days(int y, int m, int d) {
    y -= m <= 2;
    int era = (y >= 0 ? y : y - 399) / 400, yoe = y - era * 400;
    int doy = (153 * (m + (m > 2 ? -3 : 9)) + 2) / 5 + d - 1;
    return era * 146097 + yoe * 365 + yoe / 4 - yoe / 100 + doy - 719468;
}

/* Fills the chunk with the next records that are not deleted. */
static void function(void *info, void *chunk) {
    table *t = duckdb_function_get_bind_data(info);
    scan *s = duckdb_function_get_init_data(info);
    static locale_t c;
    if (!c) c = newlocale(LC_NUMERIC_MASK, "C", 0);
    uint64_t n = 0, max = duckdb_vector_size();
    char text[1024];
    while (n < max && s->f && s->row < t->records && fread(s->rec, 1, t->reclen, s->f) == (size_t)t->reclen) {
        s->row++;
        if (s->rec[0] == '*') continue;
        for (int i = 0; i < t->nfields; i++) {
            field *fd = &t->fields[i];
            void *vec = duckdb_data_chunk_get_vector(chunk, i);
            unsigned char *p = s->rec + fd->offset;
            int len = fd->length;
            while (len > 0 && (p[len - 1] == ' ' || p[len - 1] == 0)) len--;
            int start = 0;
            if (fd->duck != T_VARCHAR) while (start < len && p[start] == ' ') start++;
            int k = 0;
            for (int j = start; j < len && k < (int)sizeof text - 2; j++)
                if (t->latin1 && p[j] >= 0x80) { text[k++] = 0xC0 | p[j] >> 6; text[k++] = 0x80 | (p[j] & 0x3F); }
                else text[k++] = p[j];
            text[k] = 0;
            int null = k == 0;
            if (fd->duck == T_VARCHAR && !null) duckdb_vector_assign_string_element_len(vec, n, text, k);
            else if (fd->duck == T_DOUBLE && !null && text[0] != '*') ((double *)duckdb_vector_get_data(vec))[n] = strtod_l(text, NULL, c);
            else if (fd->duck == T_INTEGER && !null && text[0] != '*') ((int32_t *)duckdb_vector_get_data(vec))[n] = (int32_t)strtol(text, NULL, 10);
            else if (fd->duck == T_BIGINT && !null && text[0] != '*') ((int64_t *)duckdb_vector_get_data(vec))[n] = strtoll(text, NULL, 10);
            else if (fd->duck == T_BOOLEAN && !null && strchr("TtYyFfNn", text[0])) ((uint8_t *)duckdb_vector_get_data(vec))[n] = strchr("TtYy", text[0]) != NULL;
            else if (fd->duck == T_DATE && k == 8 && strcmp(text, "00000000") != 0)
                ((int32_t *)duckdb_vector_get_data(vec))[n] = days(atoi((char[]){ text[0], text[1], text[2], text[3], 0 }), atoi((char[]){ text[4], text[5], 0 }), atoi(text + 6));
            else {
                duckdb_vector_ensure_validity_writable(vec);
                duckdb_validity_set_row_invalid(duckdb_vector_get_validity(vec), n);
            }
        }
        n++;
    }
    duckdb_data_chunk_set_size(chunk, n);
}

/* Loads the C API from the libduckdb beside this library (the one the caller already uses). */
static int load(void) {
    static void *lib;
    if (lib) return 1;
    Dl_info info;
    char path[4096];
    void *l = NULL;
    if (dladdr((void *)load, &info) && info.dli_fname && strrchr(info.dli_fname, '/')) {
        snprintf(path, sizeof path, "%.*slibduckdb.so", (int)(strrchr(info.dli_fname, '/') - info.dli_fname + 1), info.dli_fname);
        l = dlopen(path, RTLD_NOW);
    }
    if (!l) l = dlopen("libduckdb.so", RTLD_NOW);
    if (!l) return 0;
#define RESOLVE(ret, name, args) if (!(*(void **)&name = dlsym(l, #name))) return 0;
    DUCK(RESOLVE)
    lib = l;
    return 1;
}

/* Adds ST_Read to the database of a connection. */
int spatial_register(void *connection) {
    if (!load()) return 0;
    void *tf = duckdb_create_table_function();
    void *varchar = duckdb_create_logical_type(T_VARCHAR), *list = duckdb_create_list_type(varchar);
    duckdb_table_function_set_name(tf, "ST_Read");
    duckdb_table_function_add_parameter(tf, varchar);
    duckdb_table_function_add_named_parameter(tf, "open_options", list);
    duckdb_table_function_set_bind(tf, bind);
    duckdb_table_function_set_init(tf, init);
    duckdb_table_function_set_function(tf, function);
    int ok = duckdb_register_table_function(connection, tf) == 0;
    duckdb_destroy_table_function(&tf);
    duckdb_destroy_logical_type(&list);
    duckdb_destroy_logical_type(&varchar);
    return ok;
}
