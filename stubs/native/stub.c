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
