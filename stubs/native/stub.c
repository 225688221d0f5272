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
   settings lack stays unset. The keys read by number stay unset (generated.c). */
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

/* The resource center (205's Interop.RscCenter): the audio focus is kept; the multi-view zone
   list is empty (a null list with no next zone). */
static int audio_focus_zone;

int rc_set_audio_focus(int zone_id) { audio_focus_zone = zone_id; return 0; }
int rc_get_audio_focus(int *zone_id) { *zone_id = audio_focus_zone; return 0; }
int rc_get_multiview_zone_list(void **zone_list) { *zone_list = NULL; return 0; }
int rc_get_next_zone(void *zone_list, void **zone) { *zone = NULL; return -1; }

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
