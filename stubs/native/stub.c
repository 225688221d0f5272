/* Stand-in for the device's native libraries that the parts call through DllImport. Log functions
   print; the dotnet plug-in's policy pipe runs over a named pipe (see create_pipe_server); the other
   functions (generated.c) return 0 and leave their outputs empty. */
#include <pthread.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

static char stub_root[4096] = "/tmp";

void print_log_debug(const char *msg) { fprintf(stderr, "D/NATIVE: %s\n", msg ? msg : ""); }
void print_log_info(const char *msg) { fprintf(stderr, "I/NATIVE: %s\n", msg ? msg : ""); }

int dlog_print(int prio, const char *tag, const char *fmt, ...)
{
    va_list ap;
    va_start(ap, fmt);
    fprintf(stderr, "%d/%s: ", prio, tag ? tag : "");
    vfprintf(stderr, fmt ? fmt : "", ap);
    fputc('\n', stderr);
    va_end(ap);
    return 0;
}

/* Formats fmt with {0}..{n} replaced by argv[n]; the caller frees the result with free_native_data. */
char *string_format_test(const char *fmt, const char **argv, int maxSize)
{
    char *out = calloc(1, (size_t)maxSize + 1);
    int len = 0;
    for (const char *p = fmt; p && *p && len < maxSize; p++) {
        int n;
        if (*p == '{' && sscanf(p, "{%d}", &n) == 1 && strchr(p, '}')) {
            const char *a = argv[n] ? argv[n] : "";
            len += snprintf(out + len, (size_t)(maxSize + 1 - len), "%s", a);
            if (len > maxSize) len = maxSize;
            p = strchr(p, '}');
        } else {
            out[len++] = *p;
        }
    }
    return out;
}

void free_native_data(void *data) { free(data); }

/* The policy pipe: the server reads one message a line from a named pipe and hands each to the
   callback; the client's answers print. The pipe is dotnet-policy-pipe in the run's root. */
typedef void (*pipe_cb)(const char *message, void *userData);

static void *pipe_server(void *arg)
{
    pipe_cb cb = (pipe_cb)arg;
    char path[4200];
    snprintf(path, sizeof path, "%s/dotnet-policy-pipe", stub_root);
    unlink(path);
    mkfifo(path, 0666);
    fprintf(stderr, "I/NATIVE: policy pipe at %s\n", path);
    for (;;) {
        FILE *f = fopen(path, "r");
        if (!f) return NULL;
        char line[8192];
        while (fgets(line, sizeof line, f)) {
            line[strcspn(line, "\n")] = 0;
            if (line[0]) cb(line, NULL);
        }
        fclose(f);
    }
    return NULL;
}

void create_pipe_server(pipe_cb cb)
{
    pthread_t t;
    pthread_create(&t, NULL, pipe_server, (void *)cb);
    pthread_detach(t);
}

void create_pipe_client(const char *message)
{
    printf("pipe: %s\n", message ? message : "");
    fflush(stdout);
}

/* The run's root, given by the host when it starts. */
void stub_set_root(const char *root) { if (root) snprintf(stub_root, sizeof stub_root, "%s", root); }

/* System information (205's Interop.SystemInfo): a key read by name, platform or custom, comes
   from the run's settings, `<key>=<value>` (the host hands the lookup, see Native.cs); a key the
   settings lack stays unset. The keys read by number: see system_info_get_value_bool below. */
typedef char *(*setting_lookup_fn)(const char *key);
static setting_lookup_fn setting_lookup;

void stub_set_setting_lookup(setting_lookup_fn fn) { setting_lookup = fn; }

/* The value is malloc'd; the caller frees it. */
static char *setting(const char *key) { return setting_lookup && key ? setting_lookup(key) : NULL; }

static int info_bool(const char *key, unsigned char *value)
{
    char *v = setting(key);
    if (v) { *value = strcasecmp(v, "true") == 0 || strcmp(v, "1") == 0; free(v); }
    return 0;
}

static int info_int(const char *key, int *value)
{
    char *v = setting(key);
    if (v) { *value = (int)strtol(v, NULL, 0); free(v); }
    return 0;
}

/* The string goes to the caller, which frees it. */
static int info_string(const char *key, char **value)
{
    char *v = setting(key);
    if (v) *value = v;
    return 0;
}

int system_info_get_platform_bool(const char *key, unsigned char *value) { return info_bool(key, value); }
int system_info_get_platform_int(const char *key, int *value) { return info_int(key, value); }
int system_info_get_platform_string(const char *key, char **value) { return info_string(key, value); }
int system_info_get_custom_bool(const char *key, unsigned char *value) { return info_bool(key, value); }
int system_info_get_custom_int(const char *key, int *value) { return info_int(key, value); }
int system_info_get_custom_string(const char *key, char **value) { return info_string(key, value); }

/* The keys read by number (205's system_info.GetBoolean/GetInt with a SystemInfoKeye): the run's
   settings `systeminfo.<number>=<value>`; a key the settings lack stays unset. */
int system_info_get_value_bool(int key, unsigned char *value)
{
    char name[48];
    snprintf(name, sizeof name, "systeminfo.%d", key);
    return info_bool(name, value);
}

int system_info_get_value_int(int key, int *value)
{
    char name[48];
    snprintf(name, sizeof name, "systeminfo.%d", key);
    return info_int(name, value);
}

/* A string key the settings lack reads as "" (callers compare the text they get). */
int system_info_get_value_string(int key, char **value)
{
    char name[48];
    snprintf(name, sizeof name, "systeminfo.%d", key);
    *value = NULL;
    info_string(name, value);
    if (!*value) *value = strdup("");
    return 0;
}

/* An int-array key (205's system_info.GetIntArray): `systeminfo.<number>=1,2,3`, a comma list;
   a key the settings lack reads as an empty array. The array stays for the run. */
struct value_array { int value_num; int *values; };

int system_info_get_value_int_array(int key, struct value_array *value)
{
    char name[48];
    snprintf(name, sizeof name, "systeminfo.%d", key);
    char *v = setting(name), *p = v;
    value->value_num = 0;
    value->values = calloc(v ? strlen(v) / 2 + 1 : 1, sizeof(int));
    for (char *end; p && *p; p = end + strspn(end, ", ")) {
        int n = (int)strtol(p, &end, 0);
        if (end == p) break;
        value->values[value->value_num++] = n;
    }
    free(v);
    return 0;
}

/* The resource center (205's Interop.RscCenter): the audio focus is kept; the multi-view zones
   are one a view the TV shows (setting com.quavilor/featureconf/multiview.num_of_views, none
   without it), ids 1..n, each with the app last placed in it (rc_set_app_zone_info). A zone list
   is a cursor over them. stub_app_zone tells the host the zone an app was placed in last (0: none),
   where the window manager puts the app's window when it is launched. */
#define RC_MAX_ZONES 8
typedef struct rc_zone { int id; char app_id[256]; int placed; } rc_zone;
static rc_zone rc_zones[RC_MAX_ZONES];
static int audio_focus_zone, rc_placements;

static int rc_zone_count(void)
{
    int n = 0;
    info_int("com.quavilor/featureconf/multiview.num_of_views", &n);
    if (n < 0) n = 0;
    if (n > RC_MAX_ZONES) n = RC_MAX_ZONES;
    for (int i = 0; i < n; i++) rc_zones[i].id = i + 1;
    return n;
}

int rc_set_audio_focus(int zone_id) { audio_focus_zone = zone_id; return 0; }
int rc_get_audio_focus(int *zone_id) { *zone_id = audio_focus_zone; return 0; }
int rc_get_multiview_zone_list(void **zone_list)
{
    int *cursor = calloc(1, sizeof(int));
    *zone_list = cursor;
    return 0;
}
int rc_get_next_zone(void *zone_list, void **zone)
{
    int *cursor = zone_list;
    *zone = NULL;
    if (!cursor || *cursor >= rc_zone_count()) return -1;
    *zone = &rc_zones[(*cursor)++];
    return 0;
}
int rc_free_zone_list(void *zone_list) { free(zone_list); return 0; }
int rc_get_zone_id(void *zone, int *zone_id)
{
    if (!zone) return -1;
    *zone_id = ((rc_zone *)zone)->id;
    return 0;
}
const char *rc_zone_get_app_id(void *zone) { return zone ? ((rc_zone *)zone)->app_id : NULL; }
int rc_set_app_zone_info(const char *app_id, int zone_id)
{
    int n = rc_zone_count();
    for (int i = 0; i < n; i++)
        if (rc_zones[i].id == zone_id) {
            snprintf(rc_zones[i].app_id, sizeof rc_zones[i].app_id, "%s", app_id ? app_id : "");
            rc_zones[i].placed = ++rc_placements;
            return 0;
        }
    return -1;
}
int stub_app_zone(const char *app_id)
{
    int zone = 0, placed = 0, n = rc_zone_count();
    for (int i = 0; i < n; i++)
        if (app_id && strcmp(rc_zones[i].app_id, app_id) == 0 && rc_zones[i].placed > placed) { zone = rc_zones[i].id; placed = rc_zones[i].placed; }
    return zone;
}

/* The TV's time bridge (libdotnet-native-bridge): the machine's local clock. tm9 is the first nine
   fields of struct tm, as the managed TM holds them. */
#include <time.h>
#include <ctype.h>

struct tm9 { int sec, min, hour, mday, mon, year, wday, yday, isdst; };

int get_current_time(int *year, int *month, int *day, int *hour, int *min, int *sec)
{
    time_t now = time(NULL);
    struct tm t;
    localtime_r(&now, &t);
    *year = t.tm_year + 1900; *month = t.tm_mon + 1; *day = t.tm_mday;
    *hour = t.tm_hour; *min = t.tm_min; *sec = t.tm_sec;
    return 0;
}

struct tm9 convert_to_utctime(struct tm9 local)
{
    struct tm t = {0}, u;
    t.tm_sec = local.sec; t.tm_min = local.min; t.tm_hour = local.hour; t.tm_mday = local.mday;
    t.tm_mon = local.mon; t.tm_year = local.year; t.tm_isdst = local.isdst;
    time_t secs = mktime(&t);
    gmtime_r(&secs, &u);
    struct tm9 r = { u.tm_sec, u.tm_min, u.tm_hour, u.tm_mday, u.tm_mon, u.tm_year, u.tm_wday, u.tm_yday, u.tm_isdst };
    return r;
}

/* ICU's locale parts (libicuuc) for names such as en_US.UTF-8 or zh_Hans_CN: part 0 the language,
   1 the script (four letters), 2 the country (two letters or three digits), 3 the variant; what
   follows '.' or '@' is dropped. Each returns the part's length; a part longer than the buffer
   sets err to ICU's buffer overflow (15). */
static int locale_part(const char *id, int which, char *out, int cap, int *err)
{
    char buf[256], *parts[8] = {0};
    int n = 0, kind[8], len = 0;
    snprintf(buf, sizeof buf, "%s", id ? id : "");
    buf[strcspn(buf, ".@")] = 0;
    for (char *p = buf; n < 8; ) {
        parts[n++] = p;
        p += strcspn(p, "_-");
        if (!*p) break;
        *p++ = 0;
    }
    for (int i = 0; i < n; i++) {
        size_t l = strlen(parts[i]);
        kind[i] = i == 0 ? 0 : (l == 4 && isalpha((unsigned char)parts[i][0])) ? 1
                : (l == 2 || (l == 3 && isdigit((unsigned char)parts[i][0]))) ? 2 : 3;
    }
    const char *found = "";
    for (int i = 0; i < n; i++) {
        if (kind[i] == which) { found = parts[i]; break; }
    }
    len = (int)strlen(found);
    if (err) *err = len >= cap ? 15 : 0;
    for (int i = 0; i < len && i < cap; i++) {
        int c = (unsigned char)found[i];
        out[i] = which == 0 ? tolower(c) : which == 2 ? toupper(c) : which == 1 ? (i == 0 ? toupper(c) : tolower(c)) : c;
    }
    if (len < cap) out[len] = 0;
    return len;
}

int uloc_getLanguage(const char *id, char *out, int cap, int *err) { return locale_part(id, 0, out, cap, err); }
int uloc_getScript(const char *id, char *out, int cap, int *err) { return locale_part(id, 1, out, cap, err); }
int uloc_getCountry(const char *id, char *out, int cap, int *err) { return locale_part(id, 2, out, cap, err); }
int uloc_getVariant(const char *id, char *out, int cap, int *err) { return locale_part(id, 3, out, cap, err); }

int uloc_canonicalize(const char *id, char *out, int cap, int *err)
{
    char lang[64], script[64], country[64];
    locale_part(id, 0, lang, sizeof lang, NULL);
    locale_part(id, 1, script, sizeof script, NULL);
    locale_part(id, 2, country, sizeof country, NULL);
    int len = snprintf(out, (size_t)cap, "%s%s%s%s%s", lang, script[0] ? "_" : "", script, country[0] ? "_" : "", country);
    if (err) *err = len >= cap ? 15 : 0;
    return len;
}

/* The TV service connection (libtvs-api): each method call goes to the handler that the host's
   TV service stand-in registers (StubHost.TVServiceDaemon); without one a call succeeds with an
   empty reply. The handler allocates the reply with stub_alloc; the caller frees it. */
typedef int (*tvs_call_handler)(const char *iface, const char *method, int code, const void *request,
                                int length, void **reply, int *reply_length);
static tvs_call_handler tvs_handler;

void stub_set_tvs_handler(tvs_call_handler handler) { tvs_handler = handler; }

void *stub_alloc(int size) { return malloc(size > 0 ? (size_t)size : 1); }

int TCIPCConnection_Call(const char *iface, const char *method, int code, const void *request, int length,
                         void **reply, int *reply_length)
{
    *reply = NULL;
    *reply_length = 0;
    return tvs_handler ? tvs_handler(iface, method, code, request, length, reply, reply_length) : 0;
}

void TCIPCConnection_FreeReply(void *reply) { free(reply); }

/* GLib's list walk (027's VA policy lists): a GList node is { data, next, prev }. */
typedef struct stub_glist { void *data; struct stub_glist *next, *prev; } stub_glist;

int g_list_length(stub_glist *list) { int n = 0; for (; list; list = list->next) n++; return n; }
stub_glist *g_list_nth(stub_glist *list, int n) { while (list && n-- > 0) list = list->next; return list; }

/* The signage player's storage API (040's EPStorageAPI): the attached USB storage devices come from
   the run's settings usb.<n>.mount (its mount path), usb.<n>.name, usb.<n>.id (default usb<n>),
   usb.<n>.partition (default 1), as the USB stand-in reads them. */
typedef struct ep_usb { char name[256], id[64], path[1024]; int partition; } ep_usb;
typedef struct ep_usb_list { int count, cursor; ep_usb usb[16]; } ep_usb_list;

static int ep_usb_read(int n, ep_usb *usb)
{
    char key[64], *v;
    snprintf(key, sizeof key, "usb.%d.mount", n);
    if (!(v = setting(key))) return 0;
    memset(usb, 0, sizeof *usb);
    snprintf(usb->path, sizeof usb->path, "%s", v); free(v);
    snprintf(key, sizeof key, "usb.%d.name", n);
    if ((v = setting(key))) { snprintf(usb->name, sizeof usb->name, "%s", v); free(v); } else snprintf(usb->name, sizeof usb->name, "USB%d", n);
    snprintf(key, sizeof key, "usb.%d.id", n);
    if ((v = setting(key))) { snprintf(usb->id, sizeof usb->id, "%s", v); free(v); } else snprintf(usb->id, sizeof usb->id, "usb%d", n);
    snprintf(key, sizeof key, "usb.%d.partition", n);
    usb->partition = 1;
    if ((v = setting(key))) { usb->partition = atoi(v); free(v); }
    return 1;
}

static ep_usb_list *ep_usb_all(void)
{
    ep_usb_list *list = calloc(1, sizeof *list);
    for (int n = 0; n < 16; n++)
        if (ep_usb_read(n, &list->usb[list->count])) list->count++;
    return list;
}

/* The device whose id or mount path matches (by_id: 1 for ids), copied into usb; 0 when none. */
static int ep_usb_find(const char *key, int by_id, ep_usb *usb)
{
    ep_usb_list *list = ep_usb_all();
    int found = 0;
    for (int i = 0; i < list->count && !found; i++)
        if (key && strcmp(by_id ? list->usb[i].id : list->usb[i].path, key) == 0) { *usb = list->usb[i]; found = 1; }
    free(list);
    return found;
}

int ep_storage_api_support(void) { return 1; }
unsigned int ep_storage_get_usb_count(void) { ep_usb_list *l = ep_usb_all(); int n = l->count; free(l); return (unsigned int)n; }
int ep_storage_is_usb_ready(void) { return ep_storage_get_usb_count() > 0; }
ep_usb_list *ep_storage_get_usb_list(void) { return ep_usb_all(); }
ep_usb *ep_storage_get_usb_info_first(ep_usb_list *l) { if (!l) return NULL; l->cursor = 0; return l->count > 0 ? &l->usb[0] : NULL; }
ep_usb *ep_storage_get_usb_info_next(ep_usb_list *l) { if (!l || l->cursor + 1 >= l->count) return NULL; return &l->usb[++l->cursor]; }
void ep_storage_destroy_usb_list(ep_usb_list **l) { if (l) { free(*l); *l = NULL; } }
const char *ep_storage_get_usb_name(ep_usb *usb) { return usb ? usb->name : NULL; }
const char *ep_storage_get_usb_id(ep_usb *usb) { return usb ? usb->id : NULL; }
const char *ep_storage_get_usb_path(ep_usb *usb) { return usb ? usb->path : NULL; }
int ep_storage_get_usb_partition_id(ep_usb *usb) { return usb ? usb->partition : 0; }
ep_usb *ep_storage_get_usb_by_path(const char *path) { ep_usb u, *r = NULL; if (ep_usb_find(path, 0, &u)) { r = malloc(sizeof u); *r = u; } return r; }
void ep_storage_destroy_usb(ep_usb **usb) { if (usb) { free(*usb); *usb = NULL; } }
char *ep_storage_get_path_by_usb_id(const char *id) { ep_usb u; return ep_usb_find(id, 1, &u) ? strdup(u.path) : NULL; }
char *ep_storage_get_usb_id_by_path(const char *path) { ep_usb u; return ep_usb_find(path, 0, &u) ? strdup(u.id) : NULL; }

/* The sound bar bridge (082's ExternalSpeaker): keeps the sound mode (starts at Standard, 100),
   the woofer level (starts at Zero, 12) and the 7-band equalizer (starts flat, 6); no sound bar is
   connected and the mode list is empty. */
static int ssc_mode = 100, ssc_woofer = 12, ssc_eq[7] = { 6, 6, 6, 6, 6, 6, 6 };

int GetMode(void) { return ssc_mode; }
int SetMode(int mode) { ssc_mode = mode; return 0; }
int GetWooferLevel(void) { return ssc_woofer; }
int SetWooferLevel(int level) { ssc_woofer = level; return 0; }
void SetEqualizerLevel(const int *levels, int length) { for (int i = 0; i < length && i < 7; i++) ssc_eq[i] = levels[i]; }
void GetEqualizerLevel(int **levels, int *length)
{
    int n = *length < 7 ? *length : 7;
    for (int i = 0; i < n; i++) (*levels)[i] = ssc_eq[i];
    *length = n;
}
void GetModeList(int **modes, int *length) { *length = 0; }

/* The broadcast app helper (124's BroadcastAppUtil): a navigation mode info is { category,
   parameter, sort }, freed with CMemoryFree; the current one is kept per antenna and service mode
   (a copy goes out). */
typedef struct cc_nav { int category; unsigned long long param; int sort; } cc_nav;
static struct { int antenna, service, used; cc_nav nav; } cc_current[8];

cc_nav *CCNavigationModeInfo_e_ull_e(int category, unsigned long long param, int sort)
{
    cc_nav *nav = malloc(sizeof *nav);
    nav->category = category; nav->param = param; nav->sort = sort;
    return nav;
}
cc_nav *CCNavigationModeInfo_E_cptrptr_i_E(int category, const char **list, int len, int sort) { return CCNavigationModeInfo_e_ull_e(category, (unsigned long long)len, sort); }
int CGetCategory(cc_nav *nav) { return nav ? nav->category : -1; }
void CMemoryFree(void *ptr) { free(ptr); }
int CSetCurrentCategory(int antenna, int service, cc_nav *nav)
{
    if (!nav) return 0;
    for (int i = 0; i < 8; i++)
        if (!cc_current[i].used || (cc_current[i].antenna == antenna && cc_current[i].service == service)) {
            cc_current[i].antenna = antenna; cc_current[i].service = service; cc_current[i].used = 1; cc_current[i].nav = *nav;
            return 1;
        }
    return 0;
}
cc_nav *CGetCurrentCategory(int antenna, int service)
{
    for (int i = 0; i < 8; i++)
        if (cc_current[i].used && cc_current[i].antenna == antenna && cc_current[i].service == service)
            return CCNavigationModeInfo_e_ull_e(cc_current[i].nav.category, cc_current[i].nav.param, cc_current[i].nav.sort);
    return NULL;
}

/* The audio sync receiver (186's CSaudioSync): reception runs between start (packet type 1 or 2)
   and stop; no packets arrive on this machine. */
typedef void (*audiosync_cb)(void *message, int length, unsigned long long val);
static audiosync_cb audiosync_receiver;
static int audiosync_running;

void set_audio_receivingcb(audiosync_cb cb) { audiosync_receiver = cb; }
int start_audiodata_receiving(int packet_type) { if (packet_type != 1 && packet_type != 2) return 0; audiosync_running = 1; return 1; }
int stop_audiodata_receiving(void) { audiosync_running = 0; return 1; }
int audiosync_rx_is_running(void) { return audiosync_running; }

/* The voice assistant policy (027's CSVAPolicy): the assistants come from the run's settings,
   vapolicy.<n>=<VA id> <app id> <default language> <language>[:ff],<language>[:ff],... (n = 1,
   2, ...; ":ff" marks far-field support), e.g. vapolicy.1=BIXBY2 org.tizen.voice-app en_US
   en_US:ff,ko_KR. Both lists (settings, set-up) hold them in that order as GList nodes of the
   policy library's structures (layouts as 027's CSVAPolicyCommonDefines); no assistant set gives
   an empty (NULL) list. (By hand: the part's declarations carry a comment that gen_stubs.py does
   not read past.) */
typedef struct va_language {
    char language[6], name[64], description[512], setup_title[128], setup_message[1024], intro_title[128], intro_message[1024];
    unsigned char ff_support, concurrent_support;
} va_language;

typedef struct va_settings {
    int order, language_count;
    char id[64], app_id[64], logo[5][2048], default_language[6], osd_menu_language[6], default_osd_language[6];
    va_language languages[128];
    unsigned char onboarding_oobe, onboarding_post_oobe;
} va_settings;

typedef struct va_oobe {
    int order;
    char id[64], app_id[64], logo[5][2048], language[6], name[64], description[512], setup_title[128], setup_message[1024], intro_title[128], intro_message[1024];
    unsigned char ff_support, onboarding_oobe, onboarding_post_oobe, is_default, concurrent_support;
} va_oobe;

static stub_glist *va_append(stub_glist *head, void *data)
{
    stub_glist *node = calloc(1, sizeof *node), *last = head;
    node->data = data;
    if (!head) return node;
    while (last->next) last = last->next;
    last->next = node; node->prev = last;
    return head;
}

/* Reads vapolicy.<n> into id, app id, default language and the language list. */
static int va_entry(int n, char *id, char *app_id, char *language, char *languages)
{
    char key[32];
    snprintf(key, sizeof key, "vapolicy.%d", n);
    char *v = setting(key);
    if (!v) return 0;
    id[0] = app_id[0] = language[0] = languages[0] = 0;
    sscanf(v, "%63s %63s %5s %1023s", id, app_id, language, languages);
    free(v);
    return 1;
}

int get_VA_settings_policy_wrapper(void **list)
{
    stub_glist *head = NULL;
    char id[64], app_id[64], language[6], languages[1024];
    for (int n = 1; va_entry(n, id, app_id, language, languages); n++) {
        va_settings *va = calloc(1, sizeof *va);
        va->order = n;
        snprintf(va->id, sizeof va->id, "%s", id);
        snprintf(va->app_id, sizeof va->app_id, "%s", app_id);
        snprintf(va->default_language, sizeof va->default_language, "%s", language);
        for (char *save = NULL, *item = strtok_r(languages, ",", &save); item && va->language_count < 128; item = strtok_r(NULL, ",", &save)) {
            va_language *l = &va->languages[va->language_count++];
            char *ff = strstr(item, ":ff");
            if (ff) { *ff = 0; l->ff_support = 1; }
            snprintf(l->language, sizeof l->language, "%s", item);
            snprintf(l->name, sizeof l->name, "%s", id);
        }
        head = va_append(head, va);
    }
    *list = head;
    return 0;
}

int get_VA_oobe_policy_wrapper(void **list)
{
    stub_glist *head = NULL;
    char id[64], app_id[64], language[6], languages[1024];
    for (int n = 1; va_entry(n, id, app_id, language, languages); n++) {
        va_oobe *va = calloc(1, sizeof *va);
        va->order = n;
        snprintf(va->id, sizeof va->id, "%s", id);
        snprintf(va->app_id, sizeof va->app_id, "%s", app_id);
        snprintf(va->language, sizeof va->language, "%s", language);
        snprintf(va->name, sizeof va->name, "%s", id);
        head = va_append(head, va);
    }
    *list = head;
    return 0;
}

/* The media content service's filters (081's interop): a filter keeps its condition, order
   keyword, order and collation; the getters hand out copies that the caller frees. */
typedef struct media_filter { char *condition, *keyword; int order, collation; } media_filter;

int media_filter_create(media_filter **filter) { *filter = calloc(1, sizeof **filter); return 0; }
int media_filter_destroy(media_filter *f) { if (f) { free(f->condition); free(f->keyword); free(f); } return 0; }
int media_filter_set_condition(media_filter *f, const char *condition, int collation)
{
    if (!f) return -1;
    free(f->condition); f->condition = condition ? strdup(condition) : NULL; f->collation = collation;
    return 0;
}
int media_filter_set_order(media_filter *f, int order, const char *keyword, int collation)
{
    if (!f) return -1;
    free(f->keyword); f->keyword = keyword ? strdup(keyword) : NULL; f->order = order; f->collation = collation;
    return 0;
}
int media_filter_get_condition(media_filter *f, char **condition, int *collation)
{
    if (!f) return -1;
    *condition = f->condition ? strdup(f->condition) : NULL; *collation = f->collation;
    return 0;
}
int media_filter_get_order(media_filter *f, int *order, char **keyword, int *collation)
{
    if (!f) return -1;
    *order = f->order; *keyword = f->keyword ? strdup(f->keyword) : NULL; *collation = f->collation;
    return 0;
}

/* The IoT hub service's client library (078's SES client): connected when the setting
   iot.connected is 1; the home model (client info) is the JSON file that iot.clientinfo names; the
   account is iot.ssouid. A subscriber that connects gets the connection event at once. */
typedef void (*ses_event_cb)(const char *details, void *user_data);
static ses_event_cb ses_subscriber;

static int ses_connected(void)
{
    char *v = setting("iot.connected");
    int on = v && strcmp(v, "1") == 0;
    free(v);
    return on;
}

int ses_client_subscribe_event(ses_event_cb cb, void *user_data)
{
    ses_subscriber = cb;
    if (cb && ses_connected())
        cb("{\"ClientEvent\":{\"Type\":\"ConnectionStatusChanged\",\"Description\":\"Connected\"}}", user_data);
    return 0;
}
int ses_client_unsubscribe_event(ses_event_cb cb) { if (ses_subscriber == cb) ses_subscriber = NULL; return 0; }
int ses_client_get_connection_status(int *connected) { *connected = ses_connected(); return 0; }
int ses_client_get_client_status(int *status) { *status = ses_connected() ? 3 : 0; return 0; }
int ses_client_get_sso_uid(char **uid) { *uid = setting("iot.ssouid"); return 0; }
int ses_client_get_client_info(char **info)
{
    char *file = setting("iot.clientinfo");
    FILE *f = file ? fopen(file, "rb") : NULL;
    free(file);
    *info = NULL;
    if (!f) return 0;
    fseek(f, 0, SEEK_END);
    long size = ftell(f);
    fseek(f, 0, SEEK_SET);
    *info = calloc(1, (size_t)size + 1);
    if (fread(*info, 1, (size_t)size, f) != (size_t)size) (*info)[0] = 0;
    fclose(f);
    return 0;
}

/* The SmartThings client library (091's GarvoTix client). Connecting succeeds; the connection
   callback comes from a thread of its own a moment later (status 1, connected). The account is the
   setting garvotix.user (signed in when set). The cloud's devices, groups and scenes are read from
   the settings when the client connects; fields split by '|', lists by ',':
     garvotix.device.<n>=<id>|<name>|<nick>|<types>|<resource uris>|<1 online, 0 not>|<group id>
     garvotix.group.<n>=<id>|<name>|<device ids>|<parent group id, empty for a group>
     garvotix.scene.<n>=<id>|<value>
   A device detail, group or scene is read by the keys of 091's DeviceDetailKeys, GroupKeys and
   SceneKeys; strings go out as copies, string arrays stay the library's. */
#define GT_MAX 16
typedef struct gt_rec { char *buf; char *f[8]; int nf; char *list[2][GT_MAX]; int nlist[2]; } gt_rec;
static gt_rec gt_devices[GT_MAX], gt_groups[GT_MAX], gt_scenes[GT_MAX];
static int gt_ndevices, gt_ngroups, gt_nscenes;
static gt_rec *gt_device_handles[GT_MAX], *gt_group_handles[GT_MAX], *gt_scene_handles[GT_MAX];
static char *gt_subgroup_ids[GT_MAX];

static void gt_split(char *s, char sep, char **out, int *n, int max)
{
    *n = 0;
    if (!s || !*s) return;
    for (char *p = s; *n < max; ) {
        out[(*n)++] = p;
        p = strchr(p, sep);
        if (!p) break;
        *p++ = 0;
    }
}

static int gt_load_kind(const char *kind, gt_rec *recs, const int *list_fields, int nlists)
{
    int count = 0;
    for (int i = 0; i < GT_MAX; i++) {
        free(recs[i].buf);
        memset(&recs[i], 0, sizeof recs[i]);
    }
    for (int n = 0; n < GT_MAX; n++) {
        char key[64];
        snprintf(key, sizeof key, "garvotix.%s.%d", kind, n);
        char *v = setting(key);
        if (!v) continue;
        gt_rec *r = &recs[count++];
        r->buf = v;
        gt_split(v, '|', r->f, &r->nf, 8);
        for (int l = 0; l < nlists; l++)
            if (list_fields[l] < r->nf) gt_split(r->f[list_fields[l]], ',', r->list[l], &r->nlist[l], GT_MAX);
    }
    return count;
}

static const char *gt_field(gt_rec *r, int i) { return r && i < r->nf ? r->f[i] : ""; }
static char *gt_dup(const char *s) { return s && *s ? strdup(s) : NULL; }

typedef void (*gt_connection_cb)(int result, int status, void *user_data);
static gt_connection_cb gt_connect_cb;
static void *gt_connect_user_data;

static void *gt_connect_thread(void *arg)
{
    usleep(20000);
    if (gt_connect_cb) gt_connect_cb(0, 1, gt_connect_user_data);
    return NULL;
}

int garvotix_client_connect(void **handle, gt_connection_cb cb, void *user_data)
{
    static const int device_lists[] = { 3, 4 }, group_lists[] = { 2 };
    pthread_t t;
    gt_ndevices = gt_load_kind("device", gt_devices, device_lists, 2);
    gt_ngroups = gt_load_kind("group", gt_groups, group_lists, 1);
    gt_nscenes = gt_load_kind("scene", gt_scenes, NULL, 0);
    *handle = (void *)gt_devices;
    gt_connect_cb = cb;
    gt_connect_user_data = user_data;
    pthread_create(&t, NULL, gt_connect_thread, NULL);
    pthread_detach(t);
    return 0;
}
int garvotix_client_get_client_state(void *handle, int *state) { *state = handle ? 2 : 0; return 0; }
int garvotix_client_is_signed_in(void *handle, int *signed_in) { char *u = setting("garvotix.user"); *signed_in = u != NULL; free(u); return 0; }
int garvotix_client_get_connected_user_id(void *handle, char **user) { *user = setting("garvotix.user"); return 0; }

static gt_rec *gt_find(gt_rec *recs, int n, const char *id)
{
    for (int i = 0; i < n; i++)
        if (id && strcmp(gt_field(&recs[i], 0), id) == 0) return &recs[i];
    return NULL;
}

int garvotix_get_device_detail_list(void *handle, gt_rec ***details, int *size)
{
    for (int i = 0; i < gt_ndevices; i++) gt_device_handles[i] = &gt_devices[i];
    *details = gt_device_handles;
    *size = gt_ndevices;
    return 0;
}
int garvotix_get_device_detail(void *handle, const char *id, gt_rec **detail)
{
    *detail = gt_find(gt_devices, gt_ndevices, id);
    return *detail ? 0 : -1;
}
int garvotix_device_detail_get_string(gt_rec *d, int key, char **value)
{
    int field = key == 0 ? 0 : key == 1 ? 1 : key == 2 ? 2 : key == 6 ? 6 : -1;
    *value = field < 0 ? NULL : gt_dup(gt_field(d, field));
    return 0;
}
int garvotix_device_detail_get_int(gt_rec *d, int key, int *value)
{
    *value = key == 14 ? strcmp(gt_field(d, 5), "1") == 0 : key == 15 ? d->nlist[1] : 0;
    return 0;
}
int garvotix_device_detail_get_string_array(gt_rec *d, int key, char ***values, unsigned int *length)
{
    int l = key == 11 ? 0 : (key == 12 || key == 13) ? 1 : -1;
    *values = l < 0 ? NULL : d->list[l];
    *length = l < 0 ? 0 : (unsigned int)d->nlist[l];
    return 0;
}

/* Groups of type 1 have no parent; subgroups (type 2) name theirs. */
static int gt_group_type(gt_rec *g) { return *gt_field(g, 3) ? 2 : 1; }

int garvotix_get_group_list(void *handle, int type, gt_rec ***groups, int *size)
{
    int n = 0;
    for (int i = 0; i < gt_ngroups; i++)
        if (gt_group_type(&gt_groups[i]) == type) gt_group_handles[n++] = &gt_groups[i];
    *groups = gt_group_handles;
    *size = n;
    return 0;
}
int garvotix_get_group(void *handle, const char *id, gt_rec **group)
{
    *group = gt_find(gt_groups, gt_ngroups, id);
    return *group ? 0 : -3;
}
int garvotix_group_get_string(gt_rec *g, int key, char **value)
{
    *value = key == 0 ? gt_dup(gt_field(g, 0)) : key == 1 ? gt_dup(gt_field(g, 3)) : key == 2 ? gt_dup(gt_field(g, 1))
           : key == 4 ? setting("garvotix.user") : key == 5 ? strdup(gt_group_type(g) == 1 ? "group" : "subgroup") : NULL;
    return 0;
}
int garvotix_group_get_string_array(gt_rec *g, int key, char ***values, unsigned int *length)
{
    int n = 0;
    if (key == 6) { *values = g->list[0]; *length = (unsigned int)g->nlist[0]; return 0; }
    if (key == 7)
        for (int i = 0; i < gt_ngroups; i++)
            if (strcmp(gt_field(&gt_groups[i], 3), gt_field(g, 0)) == 0) gt_subgroup_ids[n++] = gt_groups[i].f[0];
    *values = gt_subgroup_ids;
    *length = (unsigned int)n;
    return 0;
}

int garvotix_get_scene_list(void *handle, gt_rec ***scenes, int *size)
{
    for (int i = 0; i < gt_nscenes; i++) gt_scene_handles[i] = &gt_scenes[i];
    *scenes = gt_scene_handles;
    *size = gt_nscenes;
    return 0;
}
int garvotix_get_scene(void *handle, const char *id, gt_rec **scene)
{
    *scene = gt_find(gt_scenes, gt_nscenes, id);
    return *scene ? 0 : -1;
}
int garvotix_scene_get_string(gt_rec *s, int key, char **value) { *value = key <= 1 ? gt_dup(gt_field(s, key)) : NULL; return 0; }

/* Running a scene answers at once with its value as the representation. */
typedef void (*gt_scene_cb)(int result, const char *scene_id, const char *rep, const char *ocf_error, void *user_data);
int garvotix_client_do_scene(void *handle, const char *scene_id, gt_scene_cb cb, void *user_data)
{
    gt_rec *scene = gt_find(gt_scenes, gt_nscenes, scene_id);
    if (!scene) return -1;
    if (cb) cb(0, scene_id, gt_field(scene, 1), "", user_data);
    return 0;
}

/* The sound wall's visualiser (154's libgl-demo-app.so, which no registry serves): what the app
   hands its renderer on a frame prints as `visualiser: ...` (enum values as their numbers);
   nothing is drawn. Creating the GL app stays generated (returns 0); its frames (OnUpdateGlApp)
   are counted, and ending it logs the count on standard error: `gl: N frames drawn`. */
typedef struct { int bandNum; float *bands; } visual_bands;
typedef struct { int level; float beats; } visual_beats;

static void visual(const char *fmt, ...)
{
    va_list ap;
    va_start(ap, fmt);
    fputs("visualiser: ", stdout);
    vprintf(fmt, ap);
    fputc('\n', stdout);
    fflush(stdout);
    va_end(ap);
}

void UpdateBandsInfo(visual_bands *info)
{
    char line[512];
    int len = snprintf(line, sizeof line, "bands %d", info ? info->bandNum : 0);
    for (int i = 0; info && info->bands && i < info->bandNum && i < 16 && len < (int)sizeof line - 16; i++)
        len += snprintf(line + len, sizeof line - (size_t)len, " %g", info->bands[i]);
    visual("%s", line);
}

static long gl_frames;
void OnUpdateGlApp(void) { gl_frames++; }
void OnTerminateGlApp(void) { fprintf(stderr, "gl: %ld frames drawn\n", gl_frames); fflush(stderr); gl_frames = 0; }
void UpdateSoundClass(int soundClass) { visual("soundclass %d", soundClass); }
void UpdateSpeakerInfo(int speakerInfo) { visual("speaker %d", speakerInfo); }
void UpdateTrackChange(void) { visual("track change"); }
void UpdateBeatsInfo(visual_beats *beats) { visual("beats %d %g", beats ? beats->level : 0, beats ? beats->beats : 0); }
void StartRotatingDevice(int toRotation) { visual("rotate to %d", toRotation); }
void UpdateRotationDegree(float degree) { visual("rotation %g", degree); }

/* The web app service's database (002's Interop.WASDBAPI): a config value by name comes from the
   run's settings, was.config.<name>=<value>; a name the settings lack reads as "". */
int WASInnerGetConfigInfo(const char *key, char **value)
{
    char name[512];
    snprintf(name, sizeof name, "was.config.%s", key ? key : "");
    char *v = setting(name);
    *value = v ? v : strdup("");
    return 0;
}

/* The TV's source list (201's Interop.SourceAPI.get_source_list): the JSON array of source items
   is the run's setting sourcelist=<JSON>; none gives NULL (the list is empty). */
char *get_source_list(void) { return setting("sourcelist"); }

/* The source list's change callbacks (201's register_sourcelist_changed_callback), kept by their
   user data; the host calls stub_sourcelist_changed when the launcher's `setting` writes the
   source list or a USB device (`sourcelist`, `usb.<n>.*`), and each is told DataChanged (1). */
typedef void (*sourcelist_changed_cb)(int event_type, void *user_data);
static struct { sourcelist_changed_cb cb; void *user_data; } sourcelist_callbacks[16];

void register_sourcelist_changed_callback(sourcelist_changed_cb cb, void *user_data)
{
    for (int i = 0; i < 16; i++)
        if (!sourcelist_callbacks[i].cb) { sourcelist_callbacks[i].cb = cb; sourcelist_callbacks[i].user_data = user_data; return; }
}

void unregister_sourcelist_changed_callback(void *user_data)
{
    for (int i = 0; i < 16; i++)
        if (sourcelist_callbacks[i].cb && sourcelist_callbacks[i].user_data == user_data) { sourcelist_callbacks[i].cb = NULL; return; }
}

void stub_sourcelist_changed(void)
{
    for (int i = 0; i < 16; i++)
        if (sourcelist_callbacks[i].cb) sourcelist_callbacks[i].cb(1, sourcelist_callbacks[i].user_data);
}

/* The universal remote (090's Interop.Mbr): its activities (the devices it controls, each with
   its supported key maps) are the MBR service's JSON in the file that the run's setting
   mbr.activityinfo names; MBR is supported where one is named. A key sent to an activity's
   device prints "mbr: key <key index> <device type> <activity index>". */
int mbr_is_supported(void) { char *v = setting("mbr.activityinfo"); free(v); return v != NULL; }
char *CS_mbr_get_activity_info(void)
{
    char *file = setting("mbr.activityinfo");
    FILE *f = file ? fopen(file, "rb") : NULL;
    free(file);
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    long size = ftell(f);
    fseek(f, 0, SEEK_SET);
    char *json = calloc(1, (size_t)size + 1);
    if (fread(json, 1, (size_t)size, f) != (size_t)size) json[0] = 0;
    fclose(f);
    return json;
}
int mbr_send_key_index_to_activity(int keyIndex, int deviceType, int fromIR, int activityIndex)
{
    printf("mbr: key %d %d %d\n", keyIndex, deviceType, activityIndex);
    fflush(stdout);
    return 1;
}

/* Switching the TV to a source (201's connect_source / connect_source_with_uniquekey): printed as
   `source: connect <type>[ <key>]`; it succeeds. */
int connect_source(int type)
{
    printf("source: connect %d\n", type);
    fflush(stdout);
    return 1;
}

int connect_source_with_uniquekey(int type, const char *key)
{
    printf("source: connect %d %s\n", type, key ? key : "");
    fflush(stdout);
    return 1;
}

/* A USB storage's details by its unique key (201's Interop.SourceAPI.get_usb_data): the USB
   device `usb.<n>.*` of the run's settings whose `usb.<n>.serial=` is the key (by default
   usb-serial-<n>, as the content service's stand-in names it); its JSON holds deviceName
   (usb.<n>.name, default USB<n>), vendorName, volumeName (the name) and devicePath (usb.<n>.mount).
   An unknown key gives NULL. */
static void json_put(char *out, size_t size, const char *name, const char *value, int last)
{
    size_t n = strlen(out);
    n += snprintf(out + n, n < size ? size - n : 0, "\"%s\":\"", name);
    for (const char *p = value ? value : ""; *p && n + 3 < size; p++)
    {
        if (*p == '"' || *p == '\\') out[n++] = '\\';
        out[n++] = *p;
    }
    out[n] = 0;
    snprintf(out + n, n < size ? size - n : 0, "\"%s", last ? "}" : ",");
}

char *get_usb_data(const char *unique_key)
{
    for (int i = 0; unique_key && i < 16; i++)
    {
        char key[48], fallback[32];
        snprintf(key, sizeof key, "usb.%d.mount", i);
        char *mount = setting(key);
        if (!mount) continue;
        snprintf(key, sizeof key, "usb.%d.serial", i);
        snprintf(fallback, sizeof fallback, "usb-serial-%d", i);
        char *serial = setting(key);
        int match = strcmp(serial ? serial : fallback, unique_key) == 0;
        free(serial);
        if (!match) { free(mount); continue; }
        snprintf(key, sizeof key, "usb.%d.name", i);
        char *name = setting(key);
        snprintf(fallback, sizeof fallback, "USB%d", i);
        snprintf(key, sizeof key, "usb.%d.vendorname", i);
        char *vendor = setting(key);
        size_t size = 256 + 2 * (strlen(mount) + 2 * strlen(name ? name : fallback) + (vendor ? strlen(vendor) : 0));
        char *out = malloc(size);
        strcpy(out, "{");
        json_put(out, size, "calledApp", "org.tizen.usb-launcher-tv", 0);
        json_put(out, size, "deviceType", "USB", 0);
        json_put(out, size, "deviceName", name ? name : fallback, 0);
        json_put(out, size, "vendorName", vendor, 0);
        json_put(out, size, "volumeName", name ? name : fallback, 0);
        json_put(out, size, "devicePath", mount, 1);
        free(mount); free(name); free(vendor);
        return out;
    }
    return NULL;
}

/* The window key router (092's Interop.KeyRouter): keys added to the list are grabbed for the
   window by SetKeyList and released by UnSetKeyList; a grabbed key reaches the window even when it
   does not take the focus (stub_key_grabbed, asked by the window's stand-in). */
#define KEYROUTER_MAX 64
static char keyrouter_list[KEYROUTER_MAX][64];
static int keyrouter_count;
static char keyrouter_grabbed[KEYROUTER_MAX][64];
static int keyrouter_grabbed_count;

int Csharp_DaliExt_KeyRouterInitialize(void) { return 1; }
void Csharp_DaliExt_KeyRouterFinalize(void) { keyrouter_count = 0; keyrouter_grabbed_count = 0; }
void Csharp_DaliExt_KeyRouterResetKeyList(void) { keyrouter_count = 0; }

int Csharp_DaliExt_KeyRouterAddKey(const char *name, int mode)
{
    if (!name || keyrouter_count >= KEYROUTER_MAX) return 0;
    snprintf(keyrouter_list[keyrouter_count++], 64, "%s", name);
    return 1;
}

int stub_key_grabbed(const char *name)
{
    for (int i = 0; name && i < keyrouter_grabbed_count; i++)
        if (strcmp(keyrouter_grabbed[i], name) == 0) return 1;
    return 0;
}

int Csharp_DaliExt_KeyRouterSetKeyList(void *window)
{
    for (int i = 0; i < keyrouter_count; i++)
        if (!stub_key_grabbed(keyrouter_list[i]) && keyrouter_grabbed_count < KEYROUTER_MAX)
            snprintf(keyrouter_grabbed[keyrouter_grabbed_count++], 64, "%s", keyrouter_list[i]);
    return 1;
}

int Csharp_DaliExt_KeyRouterUnSetKeyList(void *window)
{
    for (int i = 0; i < keyrouter_count; i++)
        for (int j = 0; j < keyrouter_grabbed_count; j++)
            if (strcmp(keyrouter_grabbed[j], keyrouter_list[i]) == 0) {
                memmove(keyrouter_grabbed[j], keyrouter_grabbed[j + 1], (size_t)(keyrouter_grabbed_count - j - 1) * 64);
                keyrouter_grabbed_count--;
                break;
            }
    return 1;
}

/* The deadlock watchdog service: an app registers with its timeout (seconds) and then notifies it
   while alive; both print (watchdog: register <seconds> / watchdog: notify). */
int smart_deadlock_register_watchdog_service(int time)
{
    printf("watchdog: register %d\n", time);
    fflush(stdout);
    return 0;
}

int smart_deadlock_watchdog_notify(void)
{
    printf("watchdog: notify\n");
    fflush(stdout);
    return 0;
}

/* The digital-butler framework library (dbf_*), through which the GarvaVel/GarvoTix client (089)
   reaches the IoT cloud and the TV's IR, Bluetooth, Wi-Fi and source services. Its data are kept
   here for real: properties (name, type, value), named property lists, endpoints (device fields and
   extra data by key) and endpoint lists; a string read from them stays the library's. The services
   behind it (plugins, sessions, searches, requests) hand each call to the handler that the host's
   IoT cloud stand-in registers (StubHost.IoTCloud: the devices, rooms and scenes of the file the run
   names); it answers later through stub_dbf_* below, which call the client's callbacks. Without a
   handler a plugin fails to load and nothing is found. */
typedef struct { const char *str; unsigned int size; } dbf_string_t;
typedef struct { const char *ptr; unsigned int size; } dbf_c_string_t;

enum { DBF_BOOL, DBF_INT, DBF_INT64, DBF_STRING, DBF_JSON, DBF_BYTES, DBF_DOUBLE };
enum { DBF_NONE = 0, DBF_INVALID_PARAMETER = 4, DBF_INVALID_PROPERTY_TYPE = 5 };

typedef struct dbf_prop { char *name; int type; long long i; double d; char *s; struct dbf_prop *next; } dbf_prop;
typedef struct { char *name; dbf_prop *head; } dbf_plist;
typedef struct dbf_extra { char *key; int type; long long i; char *s; struct dbf_extra *next; } dbf_extra;
typedef struct dbf_ep { char *f[9]; dbf_extra *extra; struct dbf_ep *next; } dbf_ep;
typedef struct { dbf_ep *head; } dbf_eplist;

static char *dbf_dup(const char *s) { return strdup(s ? s : ""); }
static char *dbf_sdup(dbf_string_t s) { return dbf_dup(s.str); }

static dbf_prop *dbf_prop_new(dbf_string_t name, int type)
{
    dbf_prop *p = calloc(1, sizeof *p);
    p->name = dbf_sdup(name);
    p->type = type;
    return p;
}
void *dbf_property_create_bool(dbf_string_t name, int value) { dbf_prop *p = dbf_prop_new(name, DBF_BOOL); p->i = value != 0; return p; }
void *dbf_property_create_int(dbf_string_t name, int value) { dbf_prop *p = dbf_prop_new(name, DBF_INT); p->i = value; return p; }
void *dbf_property_create_int64(dbf_string_t name, long long value) { dbf_prop *p = dbf_prop_new(name, DBF_INT64); p->i = value; return p; }
void *dbf_property_create_double(dbf_string_t name, double value) { dbf_prop *p = dbf_prop_new(name, DBF_DOUBLE); p->d = value; return p; }
void *dbf_property_create_string(dbf_string_t name, dbf_string_t value) { dbf_prop *p = dbf_prop_new(name, DBF_STRING); p->s = dbf_sdup(value); return p; }
void *dbf_property_create_json_string(dbf_string_t name, dbf_string_t value) { dbf_prop *p = dbf_prop_new(name, DBF_JSON); p->s = dbf_sdup(value); return p; }
void *dbf_property_copy(dbf_prop *p)
{
    if (!p) return NULL;
    dbf_prop *c = calloc(1, sizeof *c);
    *c = *p;
    c->name = dbf_dup(p->name);
    c->s = p->s ? dbf_dup(p->s) : NULL;
    c->next = NULL;
    return c;
}
const char *dbf_property_get_name(dbf_prop *p) { return p ? p->name : NULL; }
int dbf_property_get_type(dbf_prop *p) { return p ? p->type : -1; }
int dbf_property_get_bool(dbf_prop *p, int *v) { if (!p || !v) return DBF_INVALID_PARAMETER; if (p->type != DBF_BOOL) return DBF_INVALID_PROPERTY_TYPE; *v = (int)p->i; return DBF_NONE; }
int dbf_property_get_int(dbf_prop *p, int *v) { if (!p || !v) return DBF_INVALID_PARAMETER; if (p->type != DBF_INT) return DBF_INVALID_PROPERTY_TYPE; *v = (int)p->i; return DBF_NONE; }
int dbf_property_get_int64(dbf_prop *p, long long *v) { if (!p || !v) return DBF_INVALID_PARAMETER; if (p->type != DBF_INT64 && p->type != DBF_INT) return DBF_INVALID_PROPERTY_TYPE; *v = p->i; return DBF_NONE; }
int dbf_property_get_double(dbf_prop *p, double *v) { if (!p || !v) return DBF_INVALID_PARAMETER; if (p->type != DBF_DOUBLE) return DBF_INVALID_PROPERTY_TYPE; *v = p->d; return DBF_NONE; }
dbf_c_string_t dbf_property_get_string(dbf_prop *p)
{
    dbf_c_string_t r = { NULL, 0 };
    if (p && (p->type == DBF_STRING || p->type == DBF_JSON) && p->s) { r.ptr = p->s; r.size = (unsigned int)strlen(p->s); }
    return r;
}
dbf_c_string_t dbf_property_get_json_string(dbf_prop *p) { return dbf_property_get_string(p); }
void dbf_property_destroy(dbf_prop *p) { if (p) { free(p->name); free(p->s); free(p); } }

void *dbf_property_list_create(void) { return calloc(1, sizeof(dbf_plist)); }
int dbf_property_list_set_name(dbf_plist *l, dbf_string_t name) { if (!l) return DBF_INVALID_PARAMETER; free(l->name); l->name = dbf_sdup(name); return DBF_NONE; }
const char *dbf_property_list_get_name(dbf_plist *l) { return l ? (l->name ? l->name : "") : NULL; }
int dbf_property_list_push_property(dbf_plist *l, dbf_prop *p, int error)
{
    if (!l || !p) return DBF_INVALID_PARAMETER;
    dbf_prop **t = &l->head;
    while (*t) t = &(*t)->next;
    p->next = NULL;
    *t = p;
    return DBF_NONE;
}
void *dbf_property_list_copy(dbf_plist *l)
{
    if (!l) return NULL;
    dbf_plist *c = dbf_property_list_create();
    c->name = l->name ? dbf_dup(l->name) : NULL;
    for (dbf_prop *p = l->head; p; p = p->next) dbf_property_list_push_property(c, dbf_property_copy(p), 0);
    return c;
}
int dbf_property_list_pop(dbf_plist *l, dbf_prop **out, int *error)
{
    if (!l || !l->head) return 0;
    dbf_prop *p = l->head;
    l->head = p->next;
    p->next = NULL;
    if (out) *out = p; else dbf_property_destroy(p);
    if (error) *error = DBF_NONE;
    return 1;
}
void *dbf_property_list_find(dbf_plist *l, dbf_string_t name)
{
    for (dbf_prop *p = l ? l->head : NULL; p; p = p->next)
        if (name.str && strcmp(p->name, name.str) == 0) return p;
    return NULL;
}
void *dbf_property_list_get_first(dbf_plist *l) { return l ? l->head : NULL; }
void *dbf_property_list_get_next(dbf_plist *l, dbf_prop *cur) { return cur ? cur->next : NULL; }
int dbf_property_list_empty(dbf_plist *l) { return !l || !l->head; }
void dbf_property_list_destroy(dbf_plist *l)
{
    if (!l) return;
    while (l->head) { dbf_prop *p = l->head; l->head = p->next; dbf_property_destroy(p); }
    free(l->name);
    free(l);
}

/* Endpoint fields, in order: device name, device type, sub device type, device id, service name,
   interface type, interface name, address, ui meta. Unset fields and unknown extra keys read "". */
enum { EP_NAME, EP_TYPE, EP_SUBTYPE, EP_ID, EP_SERVICE, EP_IFTYPE, EP_IFNAME, EP_ADDRESS, EP_UIMETA };
void *dbf_endpoint_create(void) { return calloc(1, sizeof(dbf_ep)); }
static void dbf_ep_set(dbf_ep *e, int f, dbf_string_t v) { if (e) { free(e->f[f]); e->f[f] = dbf_sdup(v); } }
static const char *dbf_ep_get(dbf_ep *e, int f) { return e ? (e->f[f] ? e->f[f] : "") : NULL; }
void dbf_endpoint_set_device_name(dbf_ep *e, dbf_string_t v) { dbf_ep_set(e, EP_NAME, v); }
void dbf_endpoint_set_device_type(dbf_ep *e, dbf_string_t v) { dbf_ep_set(e, EP_TYPE, v); }
void dbf_endpoint_set_sub_device_type(dbf_ep *e, dbf_string_t v) { dbf_ep_set(e, EP_SUBTYPE, v); }
void dbf_endpoint_set_device_id(dbf_ep *e, dbf_string_t v) { dbf_ep_set(e, EP_ID, v); }
void dbf_endpoint_set_service_name(dbf_ep *e, dbf_string_t v) { dbf_ep_set(e, EP_SERVICE, v); }
void dbf_endpoint_set_interface_type(dbf_ep *e, dbf_string_t v) { dbf_ep_set(e, EP_IFTYPE, v); }
void dbf_endpoint_set_interface_name(dbf_ep *e, dbf_string_t v) { dbf_ep_set(e, EP_IFNAME, v); }
void dbf_endpoint_set_address(dbf_ep *e, dbf_string_t v) { dbf_ep_set(e, EP_ADDRESS, v); }
void dbf_endpoint_set_ui_meta(dbf_ep *e, dbf_string_t v) { dbf_ep_set(e, EP_UIMETA, v); }
const char *dbf_endpoint_get_device_name(dbf_ep *e) { return dbf_ep_get(e, EP_NAME); }
const char *dbf_endpoint_get_device_type(dbf_ep *e) { return dbf_ep_get(e, EP_TYPE); }
const char *dbf_endpoint_get_sub_device_type(dbf_ep *e) { return dbf_ep_get(e, EP_SUBTYPE); }
const char *dbf_endpoint_get_device_id(dbf_ep *e) { return dbf_ep_get(e, EP_ID); }
const char *dbf_endpoint_get_service_name(dbf_ep *e) { return dbf_ep_get(e, EP_SERVICE); }
const char *dbf_endpoint_get_interface_type(dbf_ep *e) { return dbf_ep_get(e, EP_IFTYPE); }
const char *dbf_endpoint_get_interface_name(dbf_ep *e) { return dbf_ep_get(e, EP_IFNAME); }
const char *dbf_endpoint_get_address(dbf_ep *e) { return dbf_ep_get(e, EP_ADDRESS); }
const char *dbf_endpoint_get_ui_meta(dbf_ep *e) { return dbf_ep_get(e, EP_UIMETA); }

static dbf_extra *dbf_extra_find(dbf_ep *e, const char *key)
{
    for (dbf_extra *x = e ? e->extra : NULL; x; x = x->next)
        if (key && strcmp(x->key, key) == 0) return x;
    return NULL;
}
static dbf_extra *dbf_extra_put(dbf_ep *e, dbf_string_t key, int type)
{
    if (!e) return NULL;
    dbf_extra *x = dbf_extra_find(e, key.str);
    if (!x) {
        dbf_extra **t = &e->extra;
        while (*t) t = &(*t)->next;
        x = *t = calloc(1, sizeof *x);
        x->key = dbf_sdup(key);
    }
    free(x->s);
    x->s = NULL;
    x->type = type;
    return x;
}
void dbf_endpoint_set_extra_data(dbf_ep *e, dbf_string_t key, dbf_string_t v) { dbf_extra *x = dbf_extra_put(e, key, DBF_STRING); if (x) x->s = dbf_sdup(v); }
void dbf_endpoint_set_extra_data_int(dbf_ep *e, dbf_string_t key, int v) { dbf_extra *x = dbf_extra_put(e, key, DBF_INT); if (x) x->i = v; }
void dbf_endpoint_set_extra_data_bool(dbf_ep *e, dbf_string_t key, int v) { dbf_extra *x = dbf_extra_put(e, key, DBF_BOOL); if (x) x->i = v != 0; }
const char *dbf_endpoint_get_extra_data(dbf_ep *e, dbf_string_t key)
{
    dbf_extra *x = dbf_extra_find(e, key.str);
    return x && x->type == DBF_STRING ? x->s : (e ? "" : NULL);
}
int dbf_endpoint_get_extra_data_int(dbf_ep *e, dbf_string_t key) { dbf_extra *x = dbf_extra_find(e, key.str); return x && x->type != DBF_STRING ? (int)x->i : 0; }
int dbf_endpoint_get_extra_data_bool(dbf_ep *e, dbf_string_t key) { dbf_extra *x = dbf_extra_find(e, key.str); return x && x->type != DBF_STRING ? x->i != 0 : 0; }
void *dbf_endpoint_copy(dbf_ep *e)
{
    if (!e) return NULL;
    dbf_ep *c = dbf_endpoint_create();
    for (int i = 0; i < 9; i++) c->f[i] = e->f[i] ? dbf_dup(e->f[i]) : NULL;
    for (dbf_extra *x = e->extra; x; x = x->next) {
        dbf_string_t k = { x->key, 0 };
        dbf_extra *y = dbf_extra_put(c, k, x->type);
        y->i = x->i;
        y->s = x->s ? dbf_dup(x->s) : NULL;
    }
    return c;
}
int dbf_endpoint_destroy(dbf_ep *e)
{
    if (!e) return DBF_INVALID_PARAMETER;
    for (int i = 0; i < 9; i++) free(e->f[i]);
    while (e->extra) { dbf_extra *x = e->extra; e->extra = x->next; free(x->key); free(x->s); free(x); }
    free(e);
    return DBF_NONE;
}

void *dbf_endpoint_list_create(void) { return calloc(1, sizeof(dbf_eplist)); }
int dbf_endpoint_list_push_endpoint(dbf_eplist *l, dbf_ep *e, int error)
{
    if (!l || !e) return DBF_INVALID_PARAMETER;
    dbf_ep **t = &l->head;
    while (*t) t = &(*t)->next;
    e->next = NULL;
    *t = e;
    return DBF_NONE;
}
void *dbf_endpoint_list_copy(dbf_eplist *l)
{
    if (!l) return NULL;
    dbf_eplist *c = dbf_endpoint_list_create();
    for (dbf_ep *e = l->head; e; e = e->next) dbf_endpoint_list_push_endpoint(c, dbf_endpoint_copy(e), 0);
    return c;
}
int dbf_endpoint_list_pop(dbf_eplist *l, dbf_ep **out, int *error)
{
    if (!l || !l->head) return 0;
    dbf_ep *e = l->head;
    l->head = e->next;
    e->next = NULL;
    if (out) *out = e; else dbf_endpoint_destroy(e);
    if (error) *error = DBF_NONE;
    return 1;
}
void *dbf_endpoint_list_find(dbf_eplist *l, dbf_string_t id)
{
    for (dbf_ep *e = l ? l->head : NULL; e; e = e->next)
        if (id.str && e->f[EP_ID] && strcmp(e->f[EP_ID], id.str) == 0) return e;
    return NULL;
}
void *dbf_endpoint_list_get_first(dbf_eplist *l) { return l ? l->head : NULL; }
void *dbf_endpoint_list_get_next(dbf_eplist *l, dbf_ep *cur) { return cur ? cur->next : NULL; }
int dbf_endpoint_list_empty(dbf_eplist *l) { return !l || !l->head; }
void dbf_endpoint_list_destroy(dbf_eplist *l)
{
    if (!l) return;
    while (l->head) { dbf_ep *e = l->head; l->head = e->next; dbf_endpoint_destroy(e); }
    free(l);
}

dbf_string_t dbf_string_new(const char *str, unsigned int size)
{
    dbf_string_t r = { NULL, size };
    char *s = calloc(1, (size_t)size + 1);
    if (str) memcpy(s, str, strnlen(str, size));
    r.str = s;
    return r;
}
dbf_string_t dbf_string_set(const char *str)
{
    dbf_string_t r = { dbf_dup(str), str ? (unsigned int)strlen(str) : 0 };
    return r;
}

/* The services: the client's callbacks are kept here; every call goes to the cloud handler. */
typedef void (*dbf_plugin_loaded_cb)(dbf_string_t plugin, int result, void *user_data);
typedef void (*dbf_device_cb)(void *client, dbf_string_t service, int result, void *endpoint, void *user_data);
typedef void (*dbf_notification_cb)(dbf_string_t service, void *session, void *property_list, void *transaction, int error, void *user_data);
typedef void (*dbf_result_cb)(void *client, void *session, void *property_list, void *transaction, int error, void *user_data);
typedef int (*dbf_cloud_handler)(const char *call, const char *service, void *arg, void *transaction);

#define DBF_MAX 16
static dbf_cloud_handler dbf_cloud;
static pthread_mutex_t dbf_lock = PTHREAD_MUTEX_INITIALIZER;
static int dbf_client_handle;
static struct { char *name; dbf_plugin_loaded_cb cb; void *ud; } dbf_plugins[DBF_MAX];
static struct { char *name; dbf_notification_cb cb; void *ud; } dbf_sessions[DBF_MAX];
static struct { char *name; dbf_device_cb cb; void *ud; int list; } dbf_searches[DBF_MAX];
static struct { long id; dbf_result_cb cb; void *ud; void *session; } dbf_requests[64];
static long dbf_next_transaction = 0x1000;

void stub_set_dbf_handler(dbf_cloud_handler handler) { dbf_cloud = handler; }
static int dbf_call(const char *call, const char *service, void *arg, void *transaction)
{
    return dbf_cloud ? dbf_cloud(call, service ? service : "", arg, transaction) : -1;
}
static int dbf_slot(char **names, size_t stride, const char *name)
{
    int free_slot = -1;
    for (int i = 0; i < DBF_MAX; i++) {
        char *n = *(char **)((char *)names + i * stride);
        if (n && strcmp(n, name) == 0) return i;
        if (!n && free_slot < 0) free_slot = i;
    }
    if (free_slot >= 0) *(char **)((char *)names + free_slot * stride) = dbf_dup(name);
    return free_slot;
}
#define DBF_SLOT(table, key) dbf_slot(&table[0].name, sizeof table[0], key)

int dbf_initialize(void) { return DBF_NONE; }
int dbf_finalize(void) { return DBF_NONE; }
void *dbf_client_create(dbf_string_t name) { return &dbf_client_handle; }
int dbf_client_destroy(void *client) { return client ? DBF_NONE : DBF_INVALID_PARAMETER; }

int dbf_plugin_load(dbf_string_t name, dbf_plugin_loaded_cb cb, void *ud)
{
    pthread_mutex_lock(&dbf_lock);
    int i = DBF_SLOT(dbf_plugins, name.str ? name.str : "");
    if (i >= 0) { dbf_plugins[i].cb = cb; dbf_plugins[i].ud = ud; }
    pthread_mutex_unlock(&dbf_lock);
    if (dbf_call("plugin_load", name.str, NULL, NULL) != 0 && cb) cb(name, 1, ud);
    return DBF_NONE;
}
int dbf_plugin_unload(dbf_string_t name) { dbf_call("plugin_unload", name.str, NULL, NULL); return DBF_NONE; }
int dbf_plugin_unload_all(void) { dbf_call("plugin_unload", "", NULL, NULL); return DBF_NONE; }

void *dbf_client_subscribe_service(void *client, dbf_string_t service, dbf_notification_cb cb, void *ud)
{
    pthread_mutex_lock(&dbf_lock);
    int i = DBF_SLOT(dbf_sessions, service.str ? service.str : "");
    if (i >= 0) { dbf_sessions[i].cb = cb; dbf_sessions[i].ud = ud; }
    pthread_mutex_unlock(&dbf_lock);
    if (i < 0) return NULL;
    dbf_call("subscribe", service.str, NULL, NULL);
    return &dbf_sessions[i];
}

static int dbf_search(const char *call, dbf_string_t service, dbf_device_cb cb, void *ud, int list, unsigned int timeout)
{
    pthread_mutex_lock(&dbf_lock);
    int i = DBF_SLOT(dbf_searches, service.str ? service.str : "");
    if (i >= 0 && cb) { dbf_searches[i].cb = cb; dbf_searches[i].ud = ud; dbf_searches[i].list = list; }
    pthread_mutex_unlock(&dbf_lock);
    dbf_call(call, service.str, (void *)(long)timeout, NULL);
    return DBF_NONE;
}
int dbf_client_start_passive_search(void *c, dbf_string_t s, dbf_device_cb cb, void *ud) { return dbf_search("passive_search", s, cb, ud, 0, 0); }
int dbf_client_start_active_search(void *c, dbf_string_t s, dbf_device_cb cb, unsigned int timeout, void *ud) { return dbf_search("active_search", s, cb, ud, 0, timeout); }
int dbf_client_start_active_search_all(void *c, dbf_string_t s, dbf_device_cb cb, unsigned int timeout, void *ud) { return dbf_search("active_search_all", s, cb, ud, 1, timeout); }
int dbf_client_set_device_list_discovered_callback(void *c, dbf_string_t s, dbf_device_cb cb, void *ud) { return dbf_search("device_list_callback", s, cb, ud, 1, 0); }
int dbf_client_stop_passive_search(void *c, dbf_string_t s) { dbf_call("stop_search", s.str, NULL, NULL); return DBF_NONE; }
int dbf_client_stop_active_search(void *c, dbf_string_t s) { dbf_call("stop_search", s.str, NULL, NULL); return DBF_NONE; }
int dbf_client_add_device(void *c, char **session, dbf_ep *e) { dbf_call("add_device", session ? *session : "", e, NULL); return DBF_NONE; }

int dbf_client_request_service(void *c, char **session, dbf_plist *l, dbf_result_cb cb, unsigned int timeout, void **transaction, void *ud)
{
    if (!session || !l) return DBF_INVALID_PARAMETER;
    pthread_mutex_lock(&dbf_lock);
    long id = ++dbf_next_transaction;
    int slot = (int)(id % 64);
    dbf_requests[slot].id = id; dbf_requests[slot].cb = cb; dbf_requests[slot].ud = ud; dbf_requests[slot].session = session;
    pthread_mutex_unlock(&dbf_lock);
    if (transaction) *transaction = (void *)id;
    dbf_call("request", *session, l, (void *)id);
    return DBF_NONE;
}
int dbf_client_cancel_transaction(void *c, void *session, void *transaction) { return DBF_NONE; }

/* What the cloud handler answers with (on a thread of its own, as the library does). */
void stub_dbf_plugin_loaded(const char *name, int result)
{
    pthread_mutex_lock(&dbf_lock);
    int i = DBF_SLOT(dbf_plugins, name);
    dbf_plugin_loaded_cb cb = i >= 0 ? dbf_plugins[i].cb : NULL;
    void *ud = i >= 0 ? dbf_plugins[i].ud : NULL;
    pthread_mutex_unlock(&dbf_lock);
    dbf_string_t s = { name, (unsigned int)strlen(name) };
    if (cb) cb(s, result, ud);
}
void stub_dbf_discovered(const char *service, int result, void *endpoint_or_list)
{
    pthread_mutex_lock(&dbf_lock);
    int i = DBF_SLOT(dbf_searches, service);
    dbf_device_cb cb = i >= 0 ? dbf_searches[i].cb : NULL;
    void *ud = i >= 0 ? dbf_searches[i].ud : NULL;
    pthread_mutex_unlock(&dbf_lock);
    dbf_string_t s = { service, (unsigned int)strlen(service) };
    if (cb) cb(&dbf_client_handle, s, result, endpoint_or_list, ud);
}
void stub_dbf_notify(const char *service, void *property_list, void *transaction)
{
    pthread_mutex_lock(&dbf_lock);
    int i = DBF_SLOT(dbf_sessions, service);
    dbf_notification_cb cb = i >= 0 ? dbf_sessions[i].cb : NULL;
    void *ud = i >= 0 ? dbf_sessions[i].ud : NULL;
    pthread_mutex_unlock(&dbf_lock);
    dbf_string_t s = { service, (unsigned int)strlen(service) };
    if (cb) cb(s, i >= 0 ? &dbf_sessions[i] : NULL, property_list, transaction, DBF_NONE, ud);
}
void stub_dbf_reply(void *transaction, void *property_list, int error)
{
    long id = (long)transaction;
    pthread_mutex_lock(&dbf_lock);
    int slot = (int)(id % 64);
    dbf_result_cb cb = dbf_requests[slot].id == id ? dbf_requests[slot].cb : NULL;
    void *ud = dbf_requests[slot].ud, *session = dbf_requests[slot].session;
    if (cb) dbf_requests[slot].id = 0;
    pthread_mutex_unlock(&dbf_lock);
    if (cb) cb(&dbf_client_handle, session, property_list, transaction, error, ud);
}

/* The TV's picture settings (libavoc: 032's and 175's Interop.AVOC). A write keeps the value and
   prints `avoc: <function> <arguments>` (numbers; a white balance as its six values); a read gives
   back what was written last for the same setting (picture mode, interval and channel), else 0.
   The master commands (avoc_set_master_value) print their condition, three numbers and text, and
   avoc_get_master_value gives back the last ones set for that condition. The other avoc calls stay
   generated (return 0). */
typedef struct { int offset_r, offset_g, offset_b, gain_r, gain_g, gain_b; } avoc_wb;
typedef struct { unsigned char red, green, blue; } avoc_rgb;
typedef struct { int arg1, arg2, arg3; char args[10]; } avoc_master;

static pthread_mutex_t avoc_lock = PTHREAD_MUTEX_INITIALIZER;
static struct { char key[64]; avoc_master value; } avoc_values[512];
static int avoc_count;

static avoc_master *avoc_slot(const char *key)
{
    for (int i = 0; i < avoc_count; i++)
        if (strcmp(avoc_values[i].key, key) == 0) return &avoc_values[i].value;
    if (avoc_count >= (int)(sizeof avoc_values / sizeof avoc_values[0])) return NULL;
    snprintf(avoc_values[avoc_count].key, sizeof avoc_values[0].key, "%s", key);
    memset(&avoc_values[avoc_count].value, 0, sizeof(avoc_master));
    return &avoc_values[avoc_count++].value;
}

static void avoc_put(const char *key, int value)
{
    pthread_mutex_lock(&avoc_lock);
    avoc_master *slot = avoc_slot(key);
    if (slot) slot->arg1 = value;
    pthread_mutex_unlock(&avoc_lock);
}

static int avoc_take(const char *key)
{
    pthread_mutex_lock(&avoc_lock);
    avoc_master *slot = avoc_slot(key);
    int value = slot ? slot->arg1 : 0;
    pthread_mutex_unlock(&avoc_lock);
    return value;
}

static void avoc_print(const char *fmt, ...)
{
    va_list ap;
    va_start(ap, fmt);
    fputs("avoc: ", stdout);
    vprintf(fmt, ap);
    fputc('\n', stdout);
    fflush(stdout);
    va_end(ap);
}

/* Settings of a picture mode: (desktop_id, value, save_type). */
int avoc_set_backlight(int desktop_id, int value, int save_type)
{
    char key[64];
    snprintf(key, sizeof key, "backlight.%d", desktop_id);
    avoc_put(key, value);
    avoc_print("avoc_set_backlight %d %d %d", desktop_id, value, save_type);
    return 0;
}

int avoc_get_backlight(int desktop_id, int *value, int save_type)
{
    char key[64];
    snprintf(key, sizeof key, "backlight.%d", desktop_id);
    if (value) *value = avoc_take(key);
    return 0;
}

int avoc_set_gamma(int desktop_id, int value, int save_type)
{
    char key[64];
    snprintf(key, sizeof key, "gamma.%d", desktop_id);
    avoc_put(key, value);
    avoc_print("avoc_set_gamma %d %d %d", desktop_id, value, save_type);
    return 0;
}

int avoc_get_gamma(int desktop_id, int *value, int save_type)
{
    char key[64];
    snprintf(key, sizeof key, "gamma.%d", desktop_id);
    if (value) *value = avoc_take(key);
    return 0;
}

int avoc_set_color_tone_mode(int desktop_id, int value, int save_type)
{
    char key[64];
    snprintf(key, sizeof key, "color_tone_mode.%d", desktop_id);
    avoc_put(key, value);
    avoc_print("avoc_set_color_tone_mode %d %d %d", desktop_id, value, save_type);
    return 0;
}

int avoc_get_color_tone_mode(int desktop_id, int *value, int save_type)
{
    char key[64];
    snprintf(key, sizeof key, "color_tone_mode.%d", desktop_id);
    if (value) *value = avoc_take(key);
    return 0;
}

int avoc_set_color_space(int desktop_id, int value, int save_type)
{
    char key[64];
    snprintf(key, sizeof key, "color_space.%d", desktop_id);
    avoc_put(key, value);
    avoc_print("avoc_set_color_space %d %d %d", desktop_id, value, save_type);
    return 0;
}

int avoc_get_color_space(int desktop_id, int *value, int save_type)
{
    char key[64];
    snprintf(key, sizeof key, "color_space.%d", desktop_id);
    if (value) *value = avoc_take(key);
    return 0;
}

int avoc_set_20p_white_balance(int desktop_id, int value, int save_type)
{
    char key[64];
    snprintf(key, sizeof key, "20p_white_balance.%d", desktop_id);
    avoc_put(key, value);
    avoc_print("avoc_set_20p_white_balance %d %d %d", desktop_id, value, save_type);
    return 0;
}

int avoc_get_20p_white_balance(int desktop_id, int *value, int save_type)
{
    char key[64];
    snprintf(key, sizeof key, "20p_white_balance.%d", desktop_id);
    if (value) *value = avoc_take(key);
    return 0;
}

/* Settings of the whole set: (value, save_type). */
int avoc_set_gamma_config(int value, int save_type)
{
    avoc_put("gamma_config", value);
    avoc_print("avoc_set_gamma_config %d %d", value, save_type);
    return 0;
}

int avoc_get_gamma_config(int *value, int save_type)
{
    if (value) *value = avoc_take("gamma_config");
    return 0;
}

int avoc_set_20p_white_balance_interval(int value, int save_type)
{
    avoc_put("20p_white_balance_interval", value);
    avoc_print("avoc_set_20p_white_balance_interval %d %d", value, save_type);
    return 0;
}

int avoc_get_20p_white_balance_interval(int *value, int save_type)
{
    if (value) *value = avoc_take("20p_white_balance_interval");
    return 0;
}

int avoc_set_32p_white_balance(int value, int save_type)
{
    avoc_put("32p_white_balance", value);
    avoc_print("avoc_set_32p_white_balance %d %d", value, save_type);
    return 0;
}

int avoc_get_32p_white_balance(int *value, int save_type)
{
    if (value) *value = avoc_take("32p_white_balance");
    return 0;
}

int avoc_set_dicom_mode(int value, int save_type)
{
    avoc_put("dicom_mode", value);
    avoc_print("avoc_set_dicom_mode %d %d", value, save_type);
    return 0;
}

int avoc_get_dicom_mode(int *value, int save_type)
{
    if (value) *value = avoc_take("dicom_mode");
    return 0;
}

int avoc_set_color_temperature(int value, int save_type)
{
    avoc_put("color_temperature", value);
    avoc_print("avoc_set_color_temperature %d %d", value, save_type);
    return 0;
}

int avoc_get_color_temperature(int *value, int save_type)
{
    if (value) *value = avoc_take("color_temperature");
    return 0;
}

int avoc_set_white_balance(int desktop_id, avoc_wb *wb)
{
    if (!wb) return -1;
    char key[64];
    snprintf(key, sizeof key, "white_balance.%d", desktop_id);
    pthread_mutex_lock(&avoc_lock);
    avoc_master *slot = avoc_slot(key);
    if (slot) memcpy(slot, wb, sizeof *wb < sizeof *slot ? sizeof *wb : sizeof *slot);
    pthread_mutex_unlock(&avoc_lock);
    avoc_print("avoc_set_white_balance %d gain %d %d %d offset %d %d %d", desktop_id, wb->gain_r, wb->gain_g, wb->gain_b,
               wb->offset_r, wb->offset_g, wb->offset_b);
    return 0;
}

int avoc_get_white_balance(int desktop_id, avoc_wb *wb)
{
    if (!wb) return -1;
    char key[64];
    snprintf(key, sizeof key, "white_balance.%d", desktop_id);
    pthread_mutex_lock(&avoc_lock);
    avoc_master *slot = avoc_slot(key);
    memset(wb, 0, sizeof *wb);
    if (slot) memcpy(wb, slot, sizeof *wb < sizeof *slot ? sizeof *wb : sizeof *slot);
    pthread_mutex_unlock(&avoc_lock);
    return 0;
}

int avoc_set_20p_white_balance_by_interval(int desktop_id, int interval, int rgb, int value, int save_type)
{
    char key[64];
    snprintf(key, sizeof key, "20p_wb.%d.%d.%d", desktop_id, interval, rgb);
    avoc_put(key, value);
    avoc_print("avoc_set_20p_white_balance_by_interval %d %d %d %d %d", desktop_id, interval, rgb, value, save_type);
    return 0;
}

int avoc_get_20p_white_balance_by_interval(int desktop_id, int interval, int rgb, int *value, int save_type)
{
    char key[64];
    snprintf(key, sizeof key, "20p_wb.%d.%d.%d", desktop_id, interval, rgb);
    if (value) *value = avoc_take(key);
    return 0;
}

int avoc_set_32p_white_balance_by_interval(int interval, int rgb, int value, int save_type)
{
    char key[64];
    snprintf(key, sizeof key, "32p_wb.%d.%d", interval, rgb);
    avoc_put(key, value);
    avoc_print("avoc_set_32p_white_balance_by_interval %d %d %d %d", interval, rgb, value, save_type);
    return 0;
}

int avoc_get_32p_white_balance_by_interval(int interval, int rgb, int *value, int save_type)
{
    char key[64];
    snprintf(key, sizeof key, "32p_wb.%d.%d", interval, rgb);
    if (value) *value = avoc_take(key);
    return 0;
}

int avoc_set_color_space_custom_rgb(int desktop_id, int color, avoc_rgb *rgb)
{
    if (!rgb) return -1;
    char key[64];
    snprintf(key, sizeof key, "custom_rgb.%d.%d", desktop_id, color);
    avoc_put(key, rgb->red | rgb->green << 8 | rgb->blue << 16);
    avoc_print("avoc_set_color_space_custom_rgb %d %d %d %d %d", desktop_id, color, rgb->red, rgb->green, rgb->blue);
    return 0;
}

int avoc_get_color_space_custom_rgb(int desktop_id, int color, avoc_rgb *rgb)
{
    if (!rgb) return -1;
    char key[64];
    snprintf(key, sizeof key, "custom_rgb.%d.%d", desktop_id, color);
    int v = avoc_take(key);
    rgb->red = (unsigned char)(v & 0xff);
    rgb->green = (unsigned char)(v >> 8 & 0xff);
    rgb->blue = (unsigned char)(v >> 16 & 0xff);
    return 0;
}

int avoc_set_ezcal_status(int mode)
{
    avoc_put("ezcal_status", mode);
    avoc_print("avoc_set_ezcal_status %d", mode);
    return 0;
}

int avoc_get_ezcal_status(int *mode)
{
    if (mode) *mode = avoc_take("ezcal_status");
    return 0;
}

int avoc_set_master_value(int condition, avoc_master value)
{
    char key[64];
    snprintf(key, sizeof key, "master.%d", condition);
    value.args[sizeof value.args - 1] = 0;
    pthread_mutex_lock(&avoc_lock);
    avoc_master *slot = avoc_slot(key);
    if (slot) *slot = value;
    pthread_mutex_unlock(&avoc_lock);
    avoc_print("avoc_set_master_value %d %d %d %d %s", condition, value.arg1, value.arg2, value.arg3, value.args);
    return 0;
}

int avoc_get_master_value(int condition, avoc_master *value)
{
    if (!value) return -1;
    char key[64];
    snprintf(key, sizeof key, "master.%d", condition);
    pthread_mutex_lock(&avoc_lock);
    avoc_master *slot = avoc_slot(key);
    if (slot) *value = *slot; else memset(value, 0, sizeof *value);
    pthread_mutex_unlock(&avoc_lock);
    return 0;
}

/* The panel's timing controller (175's Interop.DisplayPanel, libdisplay-panel): its test patterns
   and its demura (uniformity) data. Each call prints `panel: <function> <arguments>` and
   succeeds. */
static void panel_print(const char *fmt, ...)
{
    va_list ap;
    va_start(ap, fmt);
    fputs("panel: ", stdout);
    vprintf(fmt, ap);
    fputc('\n', stdout);
    fflush(stdout);
    va_end(ap);
}

int capi_show_tcon_color_pattern(int pattern, unsigned int level) { panel_print("show_tcon_color_pattern %d %u", pattern, level); return 0; }
int capi_show_tcon_dot_pattern(int on_off) { panel_print("show_tcon_dot_pattern %d", on_off); return 0; }
int capi_show_tcon_dot_pattern_2(int on_off) { panel_print("show_tcon_dot_pattern_2 %d", on_off); return 0; }
int capi_set_tcon_demura_bypass(int on_off) { panel_print("set_tcon_demura_bypass %d", on_off); return 0; }
int capi_write_tcon_demura_data(const char *file_name) { panel_print("write_tcon_demura_data %s", file_name ? file_name : ""); return 0; }
int capi_reload_tcon_demura_data(void) { panel_print("reload_tcon_demura_data"); return 0; }
int capi_erase_tcon_demura_data(int size) { panel_print("erase_tcon_demura_data %d", size); return 0; }

/* The phone finder (187's Interop.LibTIM). A service keeps its state callback. A scan reports the
   state Scanning (1), then each phone of the settings tim.device.<n>=<JSON with Address, Name,
   UniqueID, ExtraData, RSSI> (n from 1) to the scan's callback; stopping it reports Ready (0). A
   connection request prints `tim: initiate <address>`, reports Requesting (2) and answers Success (0). */
typedef void (*tim_state_cb)(int state, void *user);
typedef void (*tim_device_cb)(const char *info, void *user);
typedef void (*tim_result_cb)(int result, void *user);
static tim_state_cb tim_state;
static void *tim_state_user;

int tim_create_service(void **handle, const char *name, tim_state_cb cb, void *user)
{
    *handle = (void *)1;
    tim_state = cb;
    tim_state_user = user;
    return 0;
}

int tim_destroy_service(void *handle) { tim_state = NULL; return 0; }

int tim_start_scan_with_serialization(void *handle, tim_device_cb cb, void *user)
{
    if (tim_state) tim_state(1, tim_state_user);
    for (int n = 1;; n++) {
        char key[64];
        snprintf(key, sizeof key, "tim.device.%d", n);
        char *v = setting(key);
        if (!v) break;
        if (cb) cb(v, user);
        free(v);
    }
    return 0;
}

int tim_stop_scan(void *handle) { if (tim_state) tim_state(0, tim_state_user); return 0; }

int tim_request_initiating(void *handle, const char *address, tim_result_cb cb, void *user)
{
    printf("tim: initiate %s\n", address ? address : "");
    fflush(stdout);
    if (tim_state) tim_state(2, tim_state_user);
    if (cb) cb(0, user);
    return 0;
}

int tim_request_initiating_with_extra_data(void *handle, const char *address, const char *extra, tim_result_cb cb, void *user)
{
    return tim_request_initiating(handle, address, cb, user);
}

int tim_start_advertise(void *handle, int interval) { return 0; }
int tim_stop_advertise(void *handle) { return 0; }

/* The floor map builder (libst-floormap-core: the room and device layout of a location's map and
   the JSON it exchanges with the phone) and the app data channel (libapp-data-channel: messages
   between an app and the phone). Both are answered by the managed stand-in stubs/Host/FloorMap.cs:
   each function hands its arguments, as pointer-sized words, to the handler it registers. */
typedef int (*fm_handler_fn)(const char *fn, intptr_t *args, int n);
static fm_handler_fn fm_handler;
void stub_set_fm_handler(fm_handler_fn handler) { fm_handler = handler; }
#define FM_CALL(name, ...) do { intptr_t a_[] = { 0, __VA_ARGS__ }; \
    return fm_handler ? fm_handler(name, a_ + 1, (int)(sizeof a_ / sizeof a_[0]) - 1) : -1; } while (0)
#define P(x) (intptr_t)(x)

int initialize(int is_tv, int unit_size) { FM_CALL("initialize", P(is_tv), P(unit_size)); }
int finalize(void) { FM_CALL("finalize", 0); }
int refreshMap(const char *loc, void *devs, int nd, void *rooms, int nr, void *plane, int *plane_sizes, int plane_total,
               void *wall, int *wall_sizes, int wall_total)
{ FM_CALL("refreshMap", P(loc), P(devs), P(nd), P(rooms), P(nr), P(plane), P(plane_sizes), P(plane_total), P(wall), P(wall_sizes), P(wall_total)); }
int isInitialized(const char *loc) { FM_CALL("isInitialized", P(loc)); }
int getUnassignedPosition(const char *loc, int *x, int *y, int landscape) { FM_CALL("getUnassignedPosition", P(loc), P(x), P(y), P(landscape)); }
int getRoomCentroid(const char *loc, const char *room, int *x, int *y, int *label) { FM_CALL("getRoomCentroid", P(loc), P(room), P(x), P(y), P(label)); }
int createDefaultMap(const char *loc, void **devs, int *nd, void **rooms, int *nr, void **plane, void **plane_sizes, int *plane_total,
                     void **wall, void **wall_sizes, int *wall_total)
{ FM_CALL("createDefaultMap", P(loc), P(devs), P(nd), P(rooms), P(nr), P(plane), P(plane_sizes), P(plane_total), P(wall), P(wall_sizes), P(wall_total)); }
int addNewDevice(const char *loc, const char *id, const char *name, const char *room, const char *type, void *size, void **out, int *n)
{ FM_CALL("addNewDevice", P(loc), P(id), P(name), P(room), P(type), P(size), P(out), P(n)); }
int removeDevice(const char *id, void **out, int *n) { FM_CALL("removeDevice", P(id), P(out), P(n)); }
int updateDeviceForMove(const char *loc, const char *id, const char *name, const char *room, const char *type, void *size, void *pos,
                        void **out, int *n)
{ FM_CALL("updateDeviceForMove", P(loc), P(id), P(name), P(room), P(type), P(size), P(pos), P(out), P(n)); }
int addNewRoom(const char *loc, const char *room, const char *name, void **rooms, int *nr, void **plane, void **plane_sizes, int *plane_total,
               void **wall, void **wall_sizes, int *wall_total)
{ FM_CALL("addNewRoom", P(loc), P(room), P(name), P(rooms), P(nr), P(plane), P(plane_sizes), P(plane_total), P(wall), P(wall_sizes), P(wall_total)); }
int removeRoom(const char *room, const char *target, void **out, int *n) { FM_CALL("removeRoom", P(room), P(target), P(out), P(n)); }
int clearMapByLocationId(const char *loc) { FM_CALL("clearMapByLocationId", P(loc)); }
int freeAllocatedData(void **data) { FM_CALL("freeAllocatedData", P(data)); }
int parseJsonForLoadMapReq(const char *json, int *ver, void **mobile, int *mobile_len, void **loc, int *loc_len)
{ FM_CALL("parseJsonForLoadMapReq", P(json), P(ver), P(mobile), P(mobile_len), P(loc), P(loc_len)); }
int generateJsonForLoadMapRes(int ver, const char *mobile, const char *loc, const char *loc_name, const char *error, const char *msg,
                              void *devs, int nd, void *rooms, int nr, void *plane, int *plane_sizes, int plane_total,
                              void *wall, int *wall_sizes, int wall_total, void **out, int *out_len)
{ FM_CALL("generateJsonForLoadMapRes", P(ver), P(mobile), P(loc), P(loc_name), P(error), P(msg), P(devs), P(nd), P(rooms), P(nr),
          P(plane), P(plane_sizes), P(plane_total), P(wall), P(wall_sizes), P(wall_total), P(out), P(out_len)); }
int parseJsonForCreateRoomReq(const char *json, int *ver, void **mobile, int *mobile_len, void **room, int *room_len, void **loc, int *loc_len)
{ FM_CALL("parseJsonForCreateRoomReq", P(json), P(ver), P(mobile), P(mobile_len), P(room), P(room_len), P(loc), P(loc_len)); }
int generateJsonForCreateRoomRes(int ver, const char *mobile, const char *loc, const char *error, const char *msg, const char *room,
                                 void **out, int *out_len)
{ FM_CALL("generateJsonForCreateRoomRes", P(ver), P(mobile), P(loc), P(error), P(msg), P(room), P(out), P(out_len)); }
int parseJsonForRenameRoomReq(const char *json, int *ver, void **mobile, int *mobile_len, void **room, int *room_len,
                              void **name, int *name_len, void **loc, int *loc_len)
{ FM_CALL("parseJsonForRenameRoomReq", P(json), P(ver), P(mobile), P(mobile_len), P(room), P(room_len), P(name), P(name_len), P(loc), P(loc_len)); }
int generateJsonForRenameRoomRes(int ver, const char *mobile, const char *loc, const char *error, const char *msg, const char *room,
                                 const char *name, void **out, int *out_len)
{ FM_CALL("generateJsonForRenameRoomRes", P(ver), P(mobile), P(loc), P(error), P(msg), P(room), P(name), P(out), P(out_len)); }
int parseJsonForDeleteRoomReq(const char *json, int *ver, void **mobile, int *mobile_len, void **room, int *room_len,
                              void **target, int *target_len, void **loc, int *loc_len)
{ FM_CALL("parseJsonForDeleteRoomReq", P(json), P(ver), P(mobile), P(mobile_len), P(room), P(room_len), P(target), P(target_len), P(loc), P(loc_len)); }
int generateJsonForDeleteRoomRes(int ver, const char *mobile, const char *loc, const char *error, const char *msg, const char *room,
                                 void **out, int *out_len)
{ FM_CALL("generateJsonForDeleteRoomRes", P(ver), P(mobile), P(loc), P(error), P(msg), P(room), P(out), P(out_len)); }
int parseJsonForExitMapReq(const char *json, int *ver, void **mobile, int *mobile_len, void **loc, int *loc_len)
{ FM_CALL("parseJsonForExitMapReq", P(json), P(ver), P(mobile), P(mobile_len), P(loc), P(loc_len)); }
int parseJsonForSaveMapReq(const char *json, int *ver, void **mobile, int *mobile_len, void **devs, int *nd, void **rooms, int *nr,
                           void **plane, void **plane_sizes, int *plane_total, void **wall, void **wall_sizes, int *wall_total,
                           void **loc, int *loc_len)
{ FM_CALL("parseJsonForSaveMapReq", P(json), P(ver), P(mobile), P(mobile_len), P(devs), P(nd), P(rooms), P(nr), P(plane), P(plane_sizes),
          P(plane_total), P(wall), P(wall_sizes), P(wall_total), P(loc), P(loc_len)); }
int generateJsonForSaveMapRes(int ver, const char *mobile, const char *loc, const char *loc_name, const char *error, const char *msg,
                              void *devs, int nd, void *rooms, int nr, void *plane, int *plane_sizes, int plane_total,
                              void *wall, int *wall_sizes, int wall_total, void **out, int *out_len)
{ FM_CALL("generateJsonForSaveMapRes", P(ver), P(mobile), P(loc), P(loc_name), P(error), P(msg), P(devs), P(nd), P(rooms), P(nr),
          P(plane), P(plane_sizes), P(plane_total), P(wall), P(wall_sizes), P(wall_total), P(out), P(out_len)); }
int generateJsonForNotifyLocationListReq(int ver, void *locs, int n, void **out, int *out_len)
{ FM_CALL("generateJsonForNotifyLocationListReq", P(ver), P(locs), P(n), P(out), P(out_len)); }
int parseJsonForLaunchReq(const char *json) { FM_CALL("parseJsonForLaunchReq", P(json)); }
int parseJsonForCommunicationType(const char *json, int *type) { FM_CALL("parseJsonForCommunicationType", P(json), P(type)); }
int parseJsonForMapDataRes(const char *json, void **devs, int *nd, void **rooms, int *nr, void **plane, void **plane_sizes, int *plane_total,
                           void **wall, void **wall_sizes, int *wall_total)
{ FM_CALL("parseJsonForMapDataRes", P(json), P(devs), P(nd), P(rooms), P(nr), P(plane), P(plane_sizes), P(plane_total), P(wall), P(wall_sizes), P(wall_total)); }
int generateJsonForMapDataRes(void *devs, int nd, void *rooms, int nr, void *plane, int *plane_sizes, int plane_total,
                              void *wall, int *wall_sizes, int wall_total, void **out, int *out_len)
{ FM_CALL("generateJsonForMapDataRes", P(devs), P(nd), P(rooms), P(nr), P(plane), P(plane_sizes), P(plane_total), P(wall), P(wall_sizes), P(wall_total), P(out), P(out_len)); }

/* The app data channel: datachannel_data_s holds one text pointer and goes by value. */
typedef struct { char *data; } datachannel_data_s;
int datachannel_register_app(const char *app, void *received_cb, void *connection_cb, void *user_data)
{ FM_CALL("datachannel_register_app", P(app), P(received_cb), P(connection_cb), P(user_data)); }
int datachannel_unregister_app(const char *app) { FM_CALL("datachannel_unregister_app", P(app)); }
int datachannel_get_cloud_connection(unsigned char *connected) { FM_CALL("datachannel_get_cloud_connection", P(connected)); }
int datachannel_send(const char *app, datachannel_data_s data) { FM_CALL("datachannel_send", P(app), P(data.data)); }
#undef P

/* The IoT camera player (libcapi-media-iot-player-tv): answered by stubs/Host/IoTMedia.cs through
   the same handler as the floor map builder. */
#define P(x) (intptr_t)(x)
int iot_player_tv_create(void **player) { FM_CALL("iot_player_tv_create", P(player)); }
int iot_player_tv_destroy(void *player) { FM_CALL("iot_player_tv_destroy", P(player)); }
int iot_player_tv_set_state_changed_cb(void *player, void *cb, void *ud) { FM_CALL("iot_player_tv_set_state_changed_cb", P(player), P(cb), P(ud)); }
int iot_player_tv_unset_state_changed_cb(void *player) { FM_CALL("iot_player_tv_unset_state_changed_cb", P(player)); }
int iot_player_tv_set_event_cb(void *player, void *cb, void *ud) { FM_CALL("iot_player_tv_set_event_cb", P(player), P(cb), P(ud)); }
int iot_player_tv_unset_event_cb(void *player) { FM_CALL("iot_player_tv_unset_event_cb", P(player)); }
int iot_player_tv_prepare(void *player, int mode) { FM_CALL("iot_player_tv_prepare", P(player), P(mode)); }
int iot_player_tv_unprepare(void *player) { FM_CALL("iot_player_tv_unprepare", P(player)); }
int iot_player_tv_connect(void *player, const char *uri) { FM_CALL("iot_player_tv_connect", P(player), P(uri)); }
int iot_player_tv_disconnect(void *player) { FM_CALL("iot_player_tv_disconnect", P(player)); }
int iot_player_tv_start(void *player) { FM_CALL("iot_player_tv_start", P(player)); }
int iot_player_tv_pause(void *player, int method) { FM_CALL("iot_player_tv_pause", P(player), P(method)); }
int iot_player_tv_resume(void *player) { FM_CALL("iot_player_tv_resume", P(player)); }
int iot_player_tv_set_capture_file_name(void *player, const char *name) { FM_CALL("iot_player_tv_set_capture_file_name", P(player), P(name)); }
int iot_player_tv_capture_image(void *player, const char *name) { FM_CALL("iot_player_tv_capture_image", P(player), P(name)); }
#undef P

/* The remote-PC profile storage (192's Storage, libcapi-remember-me-sorage): the profiles come from
   the run's settings remotepc.<n>.name, .host, .user, .protocol (1 RDP, 2 VNC; default 1) for
   n = 0, 1, ... up to the first missing name; removing a profile prints `remotepc: remove <name>`. */
typedef struct { char *name; char *host; char *user; int protocol; } remotepc_profile;
static int remotepc_storage_handle;
void *remotepc_create_storage(void) { return &remotepc_storage_handle; }
void remotepc_remove_storage(void *storage) { (void)storage; }
size_t remotepc_get_profiles(void *storage, remotepc_profile **profiles)
{
    char key[64];
    size_t n = 0;
    (void)storage;
    *profiles = NULL;
    for (;; n++) {
        snprintf(key, sizeof key, "remotepc.%zu.name", n);
        char *name = setting(key);
        if (!name) break;
        *profiles = realloc(*profiles, (n + 1) * sizeof **profiles);
        remotepc_profile *p = &(*profiles)[n];
        p->name = name;
        snprintf(key, sizeof key, "remotepc.%zu.host", n);
        p->host = setting(key);
        snprintf(key, sizeof key, "remotepc.%zu.user", n);
        p->user = setting(key);
        snprintf(key, sizeof key, "remotepc.%zu.protocol", n);
        char *protocol = setting(key);
        p->protocol = protocol ? atoi(protocol) : 1;
        free(protocol);
    }
    return n;
}
void remotepc_release_profiles(remotepc_profile *profiles, size_t size)
{
    for (size_t i = 0; i < size; i++) { free(profiles[i].name); free(profiles[i].host); free(profiles[i].user); }
    free(profiles);
}
unsigned char remotepc_remove_profile(void *storage, const char *name)
{
    (void)storage;
    printf("remotepc: remove %s\n", name ? name : "");
    fflush(stdout);
    return 1;
}

/* The TV service's service-name utility (070's ServiceDataUtility): the native side reports the
   name's length in *size; no name is known here: an empty name (length 0) and false. */
int TCServiceDataUtility_GetMultilanguageServiceName(void *serviceData, unsigned int *size, unsigned char *data, int preferLang)
{
    (void)serviceData; (void)data; (void)preferLang;
    if (size) *size = 0;
    return 0;
}
int TCServiceDataUtility_GetServiceName(unsigned long long serviceId, unsigned int *size, unsigned char *data, int remembered)
{
    (void)serviceId; (void)data; (void)remembered;
    if (size) *size = 0;
    return 0;
}

/* The Seal client library (libseal-app-fwk.so / libseal-client-fwk.so, 060 and 111): a websocket
   to the TV's Seal server. The server's stand-in is managed (StubHost.SealServer): StartConnect
   tells it (a null message) and it answers the init callback; each sent message goes to it and
   its replies come back through stub_seal_deliver to the message callback. Without a stand-in
   attached nothing connects. */
typedef void (*seal_callback)(const char *);
typedef void (*seal_send_handler)(const char *message);
static seal_callback seal_on_init, seal_on_message;
static seal_send_handler seal_handler;
static int seal_connected;
void stub_set_seal_handler(seal_send_handler handler) { seal_handler = handler; }
void stub_seal_init(const char *version) { seal_connected = 1; if (seal_on_init) seal_on_init(version); }
void stub_seal_deliver(const char *message) { if (seal_on_message) seal_on_message(message); }
int LoadWebsocketSO(void) { return 1; }
int GetWebsocketConnectStatus(void) { return seal_connected; }
int StartConnect(const char *appId, seal_callback onInit, seal_callback onMessage, seal_callback onError, seal_callback onClose)
{
    (void)appId; (void)onError; (void)onClose;
    seal_on_init = onInit;
    seal_on_message = onMessage;
    if (!seal_handler) return 0;
    seal_handler(NULL);
    return 1;
}
int SendMessage(const char *message)
{
    if (!seal_handler || !seal_connected) return 0;
    seal_handler(message);
    return 1;
}
int CloseClient(void) { seal_connected = 0; return 1; }
