/* Stand-in of the native engine library HiHxfSvr for building and running Program: the engine itself
   is not rebuilt. Its libraries load, an application session opens, a project opens when its file
   exists (or is new) with its database in the .IWDB folder beside it, system variables are kept
   in memory by code, deleted elements' rows are flagged in the project's dBASE tables, and folders and
   work tables are copied and removed on disk. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>
#include <dirent.h>
#include <errno.h>
#include <sys/stat.h>

static int app_open = 0;
static char project[4096];
static struct { int code; int lval; double rval; char sval[1024]; } vars[512];
static int nvars = 0;

/* A setting read before it is set has the engine's working default, as the product's code takes it: the length scale
   (7006) 1, as lengths are multiplied by it; 2 decimal places (6002), as the product's own number cells show them; the
   home (3005), in full, that the installation's settings file names ($ALLUSERSPROFILE/Lanbevel/INFOWRPR.ini, [General]
   Home=), and the Template folder in it (3013, 3014), whose files new layers and databases are made from. Others are
   0 or "". */
static void defaults(int i) {
    int code = vars[i].code;
    char ini[1024], line[1024], home[4096];
    int general = 0;
    vars[i].rval = code == 7006;
    vars[i].lval = code == 6002 ? 2 : 0;
    if (code != 3005 && code != 3013 && code != 3014) return;
    snprintf(ini, sizeof ini, "%s/Lanbevel/INFOWRPR.ini", getenv("ALLUSERSPROFILE") ? getenv("ALLUSERSPROFILE") : "");
    FILE *f = fopen(ini, "r");
    while (f && fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = 0;
        if (line[0] == '[') general = !strcasecmp(line, "[General]");
        else if (general && !strncasecmp(line, "Home=", 5))
            snprintf(vars[i].sval, sizeof vars[i].sval, "%s%s", realpath(line + 5, home) ? home : line + 5,
                     code == 3005 ? "" : "\\Template");
    }
    if (f) fclose(f);
}

static int var(int code, int add) {
    for (int i = 0; i < nvars; i++) if (vars[i].code == code) return i;
    if (!add || nvars == 512) return -1;
    memset(&vars[nvars], 0, sizeof vars[0]);
    vars[nvars].code = code;
    defaults(nvars);
    return nvars++;
}

int Hx_LoadDlls(void *hwnd, int app_id, int app_ver, int splash, int debug) { return 1; }
int Hx_SetAppInfo(int app_id, int app_ver) { return 1; }
int Hx_AppInit(void *hwnd, void *frame) { app_open = 1; return 1; }
void Hx_AppReset(void) { app_open = 0; project[0] = 0; }

int Hx_PrjInit(const char *name, int is_new, const char *template_name) {
    char path[4096];
    strncpy(path, name ? name : "", sizeof path - 1);
    path[sizeof path - 1] = 0;
    for (char *p = path; *p; p++) if (*p == '\\') *p = '/';
    if (!app_open || (!is_new && access(path, F_OK) != 0)) return 0;
    strcpy(project, path);
    /* The project's database folder (system string 8005) is the .IWDB folder beside its file. */
    char *dot = strrchr(path, '.');
    if (dot && !strchr(dot, '/')) *dot = 0;
    int i = var(8005, 1);
    if (i >= 0) snprintf(vars[i].sval, sizeof vars[i].sval, "%s.IWDB", path);
    return 1;
}

void Hx_PrjReset(const char *name) { project[0] = 0; }

int Hx_GetSysLong(int code) { int i = var(code, 1); return i < 0 ? 0 : vars[i].lval; }

unsigned char Hx_SetSysVar(int code, const char *sval, int lval, double rval, int save) {
    int i = var(code, 1);
    if (i < 0) return 0;
    vars[i].lval = code / 1000 == 0 || code / 1000 == 5 ? save : lval; /* a flag (0-999, 5000-5999) is given last */
    vars[i].rval = rval;
    strncpy(vars[i].sval, sval ? sval : "", sizeof vars[i].sval - 1);
    return 1;
}

const char *Hx_GetSysStr(int code) { int i = var(code, 1); return i < 0 ? "" : vars[i].sval; }

/* Data bags (0 application, 1 project): text values by group and key, kept in memory. */
static struct { int bag; char group[128], key[128], sval[1024]; } bagv[1024];
static int nbag = 0;

static int bagitem(int bag, const char *group, const char *key, int add) {
    for (int i = 0; i < nbag; i++)
        if (bagv[i].bag == bag && !strcasecmp(bagv[i].group, group ? group : "") && !strcasecmp(bagv[i].key, key ? key : "")) return i;
    if (!add || nbag == 1024) return -1;
    bagv[nbag].bag = bag;
    strncpy(bagv[nbag].group, group ? group : "", sizeof bagv[0].group - 1);
    strncpy(bagv[nbag].key, key ? key : "", sizeof bagv[0].key - 1);
    return nbag++;
}

const char *Hx_DataBagGetString(int bag, const char *group, const char *key, const char *def) {
    static char ret[1024];
    int i = bagitem(bag, group, key, 0);
    strncpy(ret, i < 0 ? (def ? def : "") : bagv[i].sval, sizeof ret - 1);
    return ret;
}

int Hx_DataBagGetLong(int bag, const char *group, const char *key, int def) {
    int i = bagitem(bag, group, key, 0);
    return i < 0 ? def : atoi(bagv[i].sval);
}

int Hx_DataBagSaveString(int bag, const char *group, const char *key, const char *s) {
    int i = bagitem(bag, group, key, 1);
    if (i < 0) return 0;
    strncpy(bagv[i].sval, s ? s : "", sizeof bagv[0].sval - 1);
    return 1;
}

int Hx_DataBagSaveLong(int bag, const char *group, const char *key, int l) {
    char buf[32];
    snprintf(buf, sizeof buf, "%d", l);
    return Hx_DataBagSaveString(bag, group, key, buf);
}

/* The model services' calls (CHaSysCallSrv). System variables, data bags, project IDs and ID
   suggestions are kept in memory; add-ons are never available; there is no engine output, no
   undo history and no dialog, so those calls answer nothing, zero or false. */
double Hx_GetSysDouble(int code) { int i = var(code, 1); return i < 0 ? 0 : vars[i].rval; }
int Hx_GetSysBoolEx(int code) { int i = var(code, 1); return i < 0 ? 0 : vars[i].lval != 0; }

int Hx_DataBagGetBool(int bag, const char *g, const char *k, int def) { return Hx_DataBagGetLong(bag, g, k, def) != 0; }
int Hx_DataBagSaveBool(int bag, const char *g, const char *k, int b) { return Hx_DataBagSaveLong(bag, g, k, b != 0); }
double Hx_DataBagGetDouble(int bag, const char *g, const char *k, double def) {
    int i = bagitem(bag, g, k, 0);
    return i < 0 ? def : atof(bagv[i].sval);
}
int Hx_DataBagSaveDouble(int bag, const char *g, const char *k, double d) {
    char buf[64];
    snprintf(buf, sizeof buf, "%.17g", d);
    return Hx_DataBagSaveString(bag, g, k, buf);
}
int Hx_DataBagFindGroupIndex(int bag, const char *g) {
    for (int i = 0; i < nbag; i++) if (bagv[i].bag == bag && !strcasecmp(bagv[i].group, g ? g : "")) return i;
    return -1;
}
void Hx_DataBagDropGroup(int bag, const char *g) {
    int n = 0;
    for (int i = 0; i < nbag; i++) if (!(bagv[i].bag == bag && !strcasecmp(bagv[i].group, g ? g : ""))) bagv[n++] = bagv[i];
    nbag = n;
}

/* Project IDs: each key (a project path) gets a number; the folder is the key up to its last separator. */
static char prjkeys[64][1024];
static int nprj = 0;
int Hx_AppFindPrjID(const char *key) {
    for (int i = 0; i < nprj; i++) if (!strcasecmp(prjkeys[i], key ? key : "")) return i;
    return -1;
}
int Hx_AppNewPrjID(const char *key) {
    int i = Hx_AppFindPrjID(key);
    if (i >= 0) return i;
    if (nprj == 64) return -1;
    strncpy(prjkeys[nprj], key ? key : "", sizeof prjkeys[0] - 1);
    return nprj++;
}
const char *Hx_AppGetPrjIDKey(int id) { return id < 0 || id >= nprj ? "" : prjkeys[id]; }
int Hx_AppSetPrjIDKey(int id, const char *key) {
    if (id < 0 || id >= nprj) return 0;
    strncpy(prjkeys[id], key ? key : "", sizeof prjkeys[0] - 1);
    return 1;
}
const char *Hx_AppGetPrjIDFolder(int id) {
    static char dir[1024];
    strncpy(dir, Hx_AppGetPrjIDKey(id), sizeof dir - 1);
    char *s = strrchr(dir, '\\'), *t = strrchr(dir, '/');
    if (t > s) s = t;
    if (s) *s = 0; else dir[0] = 0;
    return dir;
}
int Hx_PrjSave(const char *name) { return project[0] != 0; }

/* The file or folder of a path as the product passes it (Windows separators), its last name found whatever its case. */
static char *nocase(const char *name, char *path, size_t size) {
    snprintf(path, size, "%s", name ? name : "");
    for (char *p = path; *p; p++) if (*p == '\\') *p = '/';
    char *slash = strrchr(path, '/');
    if (access(path, F_OK) == 0 || !slash) return path;
    *slash = 0;
    DIR *d = opendir(*path ? path : "/");
    *slash = '/';
    for (struct dirent *e; d && (e = readdir(d)); )
        if (!strcasecmp(e->d_name, slash + 1) && strlen(e->d_name) < size - (slash + 1 - path)) { strcpy(slash + 1, e->d_name); break; }
    if (d) closedir(d);
    return path;
}

/* A dBASE table named as the product names it: a path, or a table of the project's database folder (system string
   8005), with or without its extension. */
static char *table_path(const char *table, char *path, size_t size) {
    char name[2048];
    const char *base = strrchr(table, '\\') ? strrchr(table, '\\') + 1 : strrchr(table, '/') ? strrchr(table, '/') + 1 : table;
    if (base == table) snprintf(name, sizeof name, "%s/%s", Hx_GetSysStr(8005), table);
    else snprintf(name, sizeof name, "%s", table);
    if (!strchr(base, '.')) strncat(name, ".DBF", sizeof name - strlen(name) - 1);
    return nocase(name, path, size);
}

/* Hands the ID (its ID field, else its first, trimmed) of each record of a dBASE table that is not deleted to visit,
   which answers 1 to flag the record deleted, -1 to stop, 0 to go on. */
static void records(const char *table, int (*visit)(const char *id, void *arg), void *arg) {
    char path[4096], id[256];
    unsigned char h[32], fd[32];
    int off = 1, len = 0, o = 1;
    FILE *f = fopen(table_path(table, path, sizeof path), "r+b");
    if (!f) f = fopen(path, "rb");
    if (!f) return;
    if (fread(h, 1, 32, f) == 32) {
        long n = h[4] | h[5] << 8 | h[6] << 16 | (long)h[7] << 24;
        int hl = h[8] | h[9] << 8, rl = h[10] | h[11] << 8, go = 0;
        for (int first = 1; fread(fd, 1, 1, f) == 1 && fd[0] != 0x0d && fread(fd + 1, 1, 31, f) == 31; o += fd[16], first = 0)
            if (first || !strncasecmp((char *)fd, "ID", 11)) { off = o; len = fd[16]; }
        char *r = malloc(rl > 0 ? rl : 1);
        for (long i = 0; i < n && go >= 0 && rl > 0 && off + len <= rl && len < (int)sizeof id; i++) {
            fseek(f, hl + i * rl, SEEK_SET);
            if (fread(r, 1, rl, f) != (size_t)rl) break;
            if (r[0] == '*') continue;
            int k = len;
            while (k > 0 && r[off + k - 1] == ' ') k--;
            memcpy(id, r + off, k);
            id[k] = 0;
            if ((go = visit(id, arg)) == 1) { fseek(f, hl + i * rl, SEEK_SET); fputc('*', f); }
        }
        free(r);
    }
    fclose(f);
}

/* Whether the project's table (found by name whatever its case) holds the ID; deleted records do not count. */
struct find { const char *sid; int found; };
static int find_id(const char *id, void *arg) { struct find *w = arg; return (w->found = !strcasecmp(id, w->sid)) ? -1 : 0; }
static int held(const char *table, const char *sid) {
    struct find w = { sid, 0 };
    records(table, find_id, &w);
    return w.found;
}

/* ID suggestions per ID type: the header and next number that the product sets, moving on by the
   increment once consumed. A type not set yet has its usual header (the network elements, types 0-5:
   J, T, R, PU, V, P; other types none) from 1 by 1. With ID suggestion off (system flag 5004) a type
   with a header suggests the header alone, which the product numbers itself. An element's number
   skips the IDs that the project's node and link tables already hold. */
static struct { char hdr[64]; int next, inc, set; } sugg[256];
static const char *usual[] = { "J", "T", "R", "PU", "V", "P" };
static void suggset(int type) {
    if (sugg[type].set) return;
    sugg[type].set = 1;
    strcpy(sugg[type].hdr, type < 6 ? usual[type] : "");
    sugg[type].next = sugg[type].inc = 1;
}
void Hx_IDSetSuggestion(int type, const char *hdr, int next, int inc) {
    if (type < 0 || type >= 256) return;
    strncpy(sugg[type].hdr, hdr ? hdr : "", sizeof sugg[0].hdr - 1);
    sugg[type].next = next;
    sugg[type].inc = inc;
    sugg[type].set = 1;
}
int Hx_IDGetSuggestion(int type, char *hdr, int *next, int *inc) {
    if (type < 0 || type >= 256) return 0;
    suggset(type);
    strcpy(hdr, sugg[type].hdr);
    *next = sugg[type].next;
    *inc = sugg[type].inc;
    return 1;
}
/* The type's header and next number, moved on past the IDs that the project's tables hold. */
static const char *numbered(int type, const char *table) {
    static char id[96];
    suggset(type);
    for (;;) {
        snprintf(id, sizeof id, "%s%d", sugg[type].hdr, sugg[type].next);
        if (type >= 6 || !(held("NODE.DBF", id) || held("LINK.DBF", id) || (table && held(table, id)))) return id;
        sugg[type].next += sugg[type].inc > 0 ? sugg[type].inc : 1;
    }
}
const char *Hx_IDSuggest(int type) {
    if (type < 0 || type >= 256) return "";
    suggset(type);
    return sugg[type].hdr[0] && !Hx_GetSysBoolEx(5004) ? sugg[type].hdr : numbered(type, NULL);
}
void Hx_IDConsumed(int type, const char *sid) {
    if (type >= 0 && type < 256 && !strcasecmp(sid ? sid : "", Hx_IDSuggest(type))) sugg[type].next += sugg[type].inc ? sugg[type].inc : 1;
}

int Hx_AddOnQuery(const char *name, unsigned char *available, unsigned char *eligible) { *available = 0; *eligible = 0; return 1; }

/* The application's callbacks, by slot (11 shows a message, 101 is an application command). */
static void *callbacks[256];
int Hx_SetCallBack(int type, void *cb) { if (type < 0 || type >= 256) return 0; callbacks[type] = cb; return 1; }
int Hx_AppShowAbout(int hwnd, const char *title) { return 0; }
int Hx_CB2MO(const char *cb, const char *mo, int append) { return 0; }
int Hx_DBApplyQuerySet(const char *id, int active) { return 0; }
int Hx_DBChangeID(int elm, const char *oldid, const char *newid) { return 0; }
void Hx_DBClean(int i) {}
void Hx_DBClear(void) {}
int Hx_DBCopyFieldByID(const char *ft, const char *ff, const char *tt, int ti) { return 0; }
int Hx_DBEditElmTable(int h, int nt, int a, int scope, const char *ns, const char *ls) { return 0; }
int Hx_DBEditField(const char *t, int h, int v) { return 0; }
int Hx_DBFieldStatistics(const char *t, const char *f, double *mx, double *mn, double *avg) { return 0; }
int Hx_DBFillAnnoElmData(int e, const char *f, const char *t, int d, const char *p, const char *s) { return 0; }
int Hx_DBFillPanelElmData(int e, const char *f, const char *t, int d, const char *p, const char *s) { return 0; }
int Hx_DBFindTableIndex(const char *t, int tag) { return -1; }
int Hx_DBModifyTable(const char *t, const char *nt, const char *add, const char *rmv) { return 0; }
int Hx_DBNewRecord(int type, const char *id, const char *d) { return 0; }
void Hx_DBPack(int i) {}
void Hx_DBReindex(int i) {}
int Hx_DBRelate2Tabfile(int e, const char *m, const char *o, const char *t) { return 0; }
void Hx_DBResetError(void) {}
int Hx_DBSyncActive(int t, const char *f, const char *ids, const char *as, const char *ss) { return 0; }
int Hx_DataImportDefaultModelData(const char *in, const char *db) { return 0; }
int Hx_DeleteElm(int node, const char *id, int assoc) { return 0; }
int Hx_RecallElm(int node, const char *id, int assoc) { return 0; }
/* Deletes the elements that the product's node and link lists name (a selection's CBNODE/CBLINK, a domain's
   DMNODE/DMLINK): their records in the node (NODE, ANODE) or link (LINK, ALINK, VERTEX) tables and in the element
   tables that the product's table info ties to them (JUNCTION, DEMAND, TANK, TANKHYD, RES, RESHYD, PUMP, PUMPHYD,
   VALVE, VALVEHYD, PIPE, PIPEHYD) are flagged deleted. Links at a deleted node stay (no associated deletion here). */
struct idlist { char (*ids)[256]; int n; };
static int list_id(const char *id, void *arg) {
    struct idlist *l = arg;
    if (*id && (l->n & 63) == 0) l->ids = realloc(l->ids, (l->n + 64) * sizeof *l->ids);
    if (*id) strcpy(l->ids[l->n++], id);
    return 0;
}
static int listed(const char *id, void *arg) {
    struct idlist *l = arg;
    for (int i = 0; i < l->n; i++) if (!strcasecmp(l->ids[i], id)) return 1;
    return 0;
}
void Hx_DeleteSS(const char *nf, const char *lf, int dn, int dl, int assoc) {
    static const char *elms[] = { "JUNCTION", "DEMAND", "TANK", "TANKHYD", "RES", "RESHYD", "PUMP", "PUMPHYD", "VALVE", "VALVEHYD", "PIPE", "PIPEHYD" };
    static const char *nodes[] = { "NODE", "ANODE" }, *links[] = { "LINK", "ALINK", "VERTEX" };
    for (int link = 0; link < 2; link++) {
        struct idlist l = { NULL, 0 };
        if (!(link ? dl : dn) || !(link ? lf : nf)) continue;
        records(link ? lf : nf, list_id, &l);
        for (int i = 0; l.n && i < (link ? 3 : 2); i++) records(link ? links[i] : nodes[i], listed, &l);
        for (int i = 0; l.n && i < 12; i++) records(elms[i], listed, &l);
        free(l.ids);
    }
}
int Hx_EditDataSet(int h, int type, const char *id) { return 0; }
int Hx_FindElmID(int allow, int *def, char *id, int locate, int h) { return 0; }
int Hx_SelectDataSet(int h, int type, char *id) { return 0; }
int Hx_RunSelectID(void *h, int type, int newrec, char *id) { return 0; }
int Hx_RunDialog(void *h, int type, int reason, const char *id) { return 0; }
void Hx_RunHelp(void *h, int cmd, int data) {}
int Hx_RunHelpEx(void *h, const char *file, int cmd, int data) { return 0; }
int Hx_GetContourJunctionDataFieldCount(void) { return 0; }
const char *Hx_GetContourJunctionDataTypeTag(int i) { return ""; }
const char *Hx_GetContourJunctionDataUnitTag(int i) { return ""; }
int Hx_GetContourTimeCount(void) { return 0; }
const char *Hx_GetContourTimeDataTag(int i) { return ""; }
int Hx_SetContourData(int f, int t) { return 0; }
int Hx_RunContour(const char *sh, const char *g, const char *l, const char *p, const char *s, int al, int d, int b, int r, double tol) { return 0; }
int Hx_SaveContourTableData(const char *t, double *mn, double *mx, double *avg) { return 0; }
int Hx_GetElementDataFieldCount(void) { return 0; }
const char *Hx_GetElementDataFieldTag(int i) { return ""; }
const char *Hx_GetElementDataFieldValue(int i) { return ""; }
int Hx_SetElementDataByID(int e, const char *id, int t, int in, int unit) { return 0; }
int Hx_GetPanelDataDbTableOutHeader(int e, int i, char *hdr) { return 0; }
int Hx_GetPanelTimeCount(void) { return 0; }
const char *Hx_GetPanelTimeDataTag(int i) { return ""; }
int Hx_SavePanelDataDbTableOutput(int e, const char *t, int ti, int d, int dir) { return 0; }
int Hx_ListDeletedIDs(int node) { return 0; }
int Hx_ListNodeLinks(const char *id) { return 0; }
int Hx_ListOrphanLinks(void) { return 0; }
int Hx_ListOrphanNodes(void) { return 0; }
int Hx_MeterInit(int h, const char *m, int a, int b, int c, int d, int e, int f) { return 1; }
void Hx_MeterReset(void) {}
void Hx_MeterSetMsg(const char *m) {}
int Hx_MeterSetPos(int pos, int offset) { return pos; }
int Hx_OutputCount(void) { return 0; }
void *Hx_OutputGetHandle(int i) { return 0; }
int Hx_OutputIsValid(void *h) { return 0; }
int Hx_OutputFindHandle(const char *t) { return 0; }
int Hx_OutputFindIndex(const char *t) { return -1; }
int Hx_OutputFindIndexFromHandle(int h) { return -1; }
const char *Hx_OutputTag(int i) { return ""; }
const char *Hx_OutputTags(int type, int valid) { return ""; }
int Hx_OutputType(void *h) { return -1; }
const char *Hx_OutputFileName(void *h) { return ""; }
int Hx_OutputGetStampCode(void *h, int *a, int *b) { return 0; }
int Hx_OutputCompareStampCode(void *h, int a, int b) { return 0; }
int Hx_OutputIsEPS(void *h) { return 0; }
int Hx_OutputTimeCount(void *h) { return 0; }
const char *Hx_OutputTimeTag(int h, int i) { return ""; }
const char *Hx_OutputAllTimeTags(int h) { return ""; }
int Hx_OutputSupportPanelData(void *h) { return 0; }
int Hx_OutputCheckRptType(int h, int t) { return 0; }
int Hx_SetOutputSourceByIndex(int i) { return 0; }
int Hx_ShowReport(int s, int t, int d, int p, const char *id, int nodup) { return 0; }
int Hx_PrjCheckVersionEx(int show) { return 0; }
int Hx_ProcessRule(int c, const char *ids, int w, int a, int m, int d) { return 0; }
const char *Hx_SDGetFile(int type) { return ""; }
const char *Hx_ScnGetActiveDataSet(int type) { return ""; }
int Hx_ScnSwitchDataSet(int type, int inh, const char *id) { return 0; }
int Hx_ScnSwitchScn(const char *s, int fac, int noreact, int cache) { return 0; }
void Hx_TransClear(void) {}
const char *Hx_TransGetRedoTag(void) { return ""; }
const char *Hx_TransGetUndoTag(void) { return ""; }
int Hx_TransRedo(void) { return 0; }
int Hx_TransRedoable(void) { return 0; }
int Hx_TransUndo(void) { return 0; }
int Hx_TransUndoable(void) { return 0; }
int Hx_UnitCatFindUnitIndex(int cat, const char *t, int l) { return -1; }
double Hx_UnitCatGetUnitScale(int cat, int u, int r) { return 1; }
const char *Hx_UnitCatGetUnitTag(int cat, int u, int l) { return ""; }
/* The engine's open (1) and save (2) file dialog: the user's choice is the next file the host was given
   (HOST_DIALOG_FILES, separated by ':', which ProHost's file= arguments fill), taken off the list and handed
   back in place of the caller's string; with none the dialog is cancelled. */
int Hx_UtilAskFilename(int a, char **f, const char *t, const char *e, const char *flt, int i, void *h) {
    const char *files = getenv("HOST_DIALOG_FILES");
    if (!f || !files || !*files) return 0;
    char *chosen = strdup(files), *rest = strchr(chosen, ':');
    if (rest) { *rest++ = 0; setenv("HOST_DIALOG_FILES", rest, 1); } else unsetenv("HOST_DIALOG_FILES");
    if (!*chosen) { free(chosen); return 0; }
    printf("[dialog] %s: %s\n", t && *t ? t : "File", chosen);
    fflush(stdout);
    free(*f);
    *f = chosen;
    return 1;
}
/* Copies a folder with its files and sub-folders (the flushing add-in copies the template's UDF folder into a project). */
static int copy_dir(const char *src, const char *dst) {
    char from[4096], to[4096], buf[65536];
    int ok = 1;
    DIR *d = opendir(src);
    if (!d || (mkdir(dst, 0777) != 0 && errno != EEXIST)) { if (d) closedir(d); return 0; }
    for (struct dirent *e; ok && (e = readdir(d)); ) {
        if (!strcmp(e->d_name, ".") || !strcmp(e->d_name, "..")) continue;
        snprintf(from, sizeof from, "%s/%s", src, e->d_name);
        snprintf(to, sizeof to, "%s/%s", dst, e->d_name);
        struct stat st;
        if (stat(from, &st) != 0) ok = 0;
        else if (S_ISDIR(st.st_mode)) ok = copy_dir(from, to);
        else {
            FILE *in = fopen(from, "rb"), *out = in ? fopen(to, "wb") : NULL;
            for (size_t n; out && (n = fread(buf, 1, sizeof buf, in)) > 0; ) ok &= fwrite(buf, 1, n, out) == n;
            ok &= out != NULL;
            if (in) fclose(in);
            if (out && fclose(out) != 0) ok = 0;
        }
    }
    closedir(d);
    return ok;
}
int Hx_UtilCopyDir(const char *s, const char *d, int p, const char *t, int o) {
    char src[4096], dst[4096];
    return copy_dir(nocase(s, src, sizeof src), nocase(d, dst, sizeof dst));
}
int Hx_UtilDeleteDir(const char *d, int p, const char *t, int o) { return 0; }
const char *Hx_UtilGetNetTypeTag(int t) { return ""; }
int Hx_UtilGetOEMColor(int c) { return 0; }
const char *Hx_UtilGetSubDirs(const char *d, const char *p) { return ""; }
int Hx_UtilInvertNode(const char *id) { return 0; }
/* Removes a dBASE table (the contour job's work tables, named by path without extension) and its index beside it. */
int Hx_UtilKillDBFTable(const char *t) {
    char path[4096], mdx[4096];
    if (remove(table_path(t ? t : "", path, sizeof path)) != 0) return 0;
    char *dot = strrchr(path, '.');
    strcpy(dot, ".mdx");
    remove(nocase(path, mdx, sizeof mdx));
    return 1;
}
/* The engine's own services, asked by name. The Output Service's one-click run (5000) is engine work
   that is not rebuilt: it ends failed, says so on the message board and leaves the run ready for
   another try; there are no results to show (5001). The licence package refuses: it answers no
   licence type. Other services do nothing. */
int Hx_UtilSendSrvMsg(const char *s, void *a, void *b) {
    int (*show_msg)(const char *, unsigned char, int) = callbacks[11];
    int (*app_command)(int, int, int) = callbacks[101];
    if (s && !strcmp(s, "TELNENOR License Extended Package")) { if (b) *(int *)b = -1; return 0; } /* no licence of any type */
    if (!s || strcmp(s, "Output Service")) return 0;
    if ((long)a == 5000) {
        if (show_msg) show_msg("One-click run failed: the simulation engine is not available.", 1, 0);
        if (app_command) app_command(400, 0, 1);
    }
    else if ((long)a == 5001 && show_msg) show_msg("No one-click run results.", 1, 0);
    return 0;
}
int Hx_UtilShowParallel(unsigned char d, unsigned char o) { return 0; }
int Hx_UtilTraceNetwork(const char *id, unsigned char n) { return 0; }
int Hx_UtilTraceNetworkEx(const char *id, unsigned char n, unsigned char u, unsigned char d) { return 0; }
void Hx_UtilZoomDomain(void) {}
void Hx_WindowPosApply(int h, int t) {}
void Hx_WindowPosSave(int h, int t) {}

/* The flushing tools' calls: a system flag, and the unit flushing engine, which is not rebuilt: a
   session opens, a run completes with no messages and leaves its output tables as they are. */
int Hx_GetSysBool(int code) { return Hx_GetSysBoolEx(code); }
unsigned char Hx_UnitFlushInit(const char *h, const char *fit, const char *pi, const char *lat) { return 1; }
int Hx_UnitFlushRun(const char *time, int nhyd, double minp, double chkp, double maxp, double maxv, const char *pistatus,
                    const char *firenode, const char *outlink, const char *outnode, const char *selset, char *m2, char *m3, char *m4) {
    if (m2) m2[0] = 0;
    if (m3) m3[0] = 0;
    if (m4) m4[0] = 0;
    return 0;
}
void Hx_UnitFlushTerminate(void) {}
unsigned char Hx_UnitFlushGetErrorMessage(char *msg) { if (msg) msg[0] = 0; return 0; }

/* The map service's calls. No run outputs or panel data exist here (the engine is not rebuilt):
   outputs hold no elements, a run ends failed, imports fail, and the surge and multi-species
   add-ons answer "not eligible". */
const char *Hx_OutputElementIDs(void *h, int type) { return ""; }
int Hx_OutputElementData(void *h, int type, int field, int time, int dec, float *v, int *dir, int n) { return 0; }
unsigned char Hx_DBFix(const char *t) { return app_open; }
int Hx_DataEngineMakeInput(const char *db, const char *model, int opt, int prg) { return 0; }
/* A new element ID for a table, as the engine's ID dialog suggests it (no dialog here): for an element's
   table (JUNCTION, TANK, RES, PUMP, VALVE, PIPE) its type's header and next number; for another table
   the prefix, or the table file's first letter, and the next number counted per table, e.g. X1, X2 for
   XLOAD.DBF. Never an ID that the project's node and link tables, or the table itself, hold. */
int Hx_GetNewID(const char *table, char *id, char *descript, const char *prefix, void *h) {
    static const char *elms[] = { "JUNCTION.DBF", "TANK.DBF", "RES.DBF", "PUMP.DBF", "VALVE.DBF", "PIPE.DBF" };
    static struct { char table[256]; int next; } ids[64];
    static int nids = 0;
    const char *name = table ? table : "";
    for (const char *p = name; *p; p++) if (*p == '\\' || *p == '/') name = p + 1;
    int i = 0;
    while (i < 6 && strcasecmp(elms[i], name)) i++;
    if (i < 6 && !(prefix && *prefix)) { strcpy(id, numbered(i, name)); return 1; }
    i = 0;
    while (i < nids && strcasecmp(ids[i].table, name)) i++;
    if (i == nids) { if (nids == 64) return 0; strncpy(ids[nids].table, name, 255); ids[nids++].next = 1; }
    do sprintf(id, "%s%d", prefix && *prefix ? prefix : (char[]){ name[0] ? name[0] : 'E', 0 }, ids[i].next++);
    while (held("NODE.DBF", id) || held("LINK.DBF", id) || held(name, id));
    return 1;
}
int Hx_GetPanelDataFieldCount(int type) { return 0; }
const char *Hx_GetPanelDataFieldTag(int type, int field) { return ""; }
unsigned char Hx_SetPanelData(int type, int field, int time, int dec, int unit, int show) { return 0; }
unsigned char Hx_SavePanelStandardTableData(const char *file, const char *prefix) { return 0; }
int Hx_PrjImportHMap(const char *f) { return -1; }
int Hx_PrjImportObveBex(const char *f) { return -1; }
unsigned char Hx_RunEditValue(void *h, int code, double *v) { return 0; }
int Hx_RunSimulation(int type, void *out, void *h, const char *opt) { return 0; }
unsigned char Hx_UtilDumpPipeConn(const char *f) { return 0; }
unsigned char Hx_MSXSendMsg(int msg, int data, const char *s) { return 0; }
unsigned char Hx_SurgeSendMsg(int msg, int data, const char *s) { return 0; }

/* The add-ons' calls. No run outputs exist here, so there is nothing to export; the engine's time
   dialog is not shown (cancelled); the Protector's traces, runs and facility toolbox are engine work
   that is not rebuilt: they end failed and leave the selection sets as they are. */
int Hx_ExportExternalData(const char *out, const char *path) { return 0; }
unsigned char Hx_FacToolbox(int cmd, const char *node, const char *link) { return 0; }
unsigned char Hx_AskTime(int h, char *time, int *sec, const char *title) { return 0; }
unsigned char Hx_TraceEng(int flag, const char *src, const char *tgt, const char *fac, int pumps, int valves, const char *ss, const char *closed, int ext) { return 0; }
void Hx_ProtectTerminate(void) {}
unsigned char Hx_ProtectContaminateRun(int t, double d, const char *src, const char *nss, const char *lss) { return 0; }
unsigned char Hx_ProtectEventGetNodeSources(int t, const char *id, char *src) { if (src) src[0] = 0; return 0; }
unsigned char Hx_ProtectEventGetSourceRange(int t, const char *src, const char *nss, const char *lss) { return 0; }
unsigned char Hx_ProtectFireRun(int t, int range, int iter, double q, double p, double acc, const char *db) { return 0; }
void Hx_ProtectFireShowReport(int h) {}
unsigned char Hx_ProtectAdviseRun(int t, int dead, int pump, int valve, const char *pipe, const char *nss, const char *css) { return 0; }
void Hx_ProtectAdviseConstraintEdit(int mode) {}
void Hx_ProtectAdviseShowReport(int h) {}
