/* Stand-in of the native geo core library HnGeoCore for building and running Program: its rclone
   service needs no start or stop here, because the HnRclonePkg stand-in runs the rclone program for
   each call. */
int HxInitRclone(void) { return 1; }
int HxFreeRclone(void) { return 1; }

/* The host's one in-process DuckDB database (in memory), shared by every caller of HxDuckConnect,
   which hands out a new connection to it, with the spatial extension's ST_Read (the stand-in
   libduckdb_spatial); libduckdb and it are loaded from the folder of this library. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <string.h>
void *HxDuckConnect(void) {
    static void *db;
    static int (*connect)(void *, void **);
    static int (*spatial)(void *);
    void *conn = NULL;
    if (!connect) {
        Dl_info info;
        char path[4096];
        void *lib = NULL, *ext = NULL;
        if (dladdr((void *)HxDuckConnect, &info) && info.dli_fname && strrchr(info.dli_fname, '/')) {
            snprintf(path, sizeof path, "%.*slibduckdb.so", (int)(strrchr(info.dli_fname, '/') - info.dli_fname + 1), info.dli_fname);
            lib = dlopen(path, RTLD_NOW);
            snprintf(path, sizeof path, "%.*slibduckdb_spatial.so", (int)(strrchr(info.dli_fname, '/') - info.dli_fname + 1), info.dli_fname);
            ext = dlopen(path, RTLD_NOW);
        }
        if (!lib) lib = dlopen("libduckdb.so", RTLD_NOW);
        if (ext) spatial = (int (*)(void *))dlsym(ext, "spatial_register");
        int (*open_db)(const char *, void **) = lib ? (int (*)(const char *, void **))dlsym(lib, "duckdb_open") : NULL;
        if (!open_db || open_db(NULL, &db) != 0) return NULL;
        connect = (int (*)(void *, void **))dlsym(lib, "duckdb_connect");
    }
    if (!connect || connect(db, &conn) != 0) return NULL;
    if (spatial) spatial(conn);
    return conn;
}
