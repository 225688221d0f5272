/* Stand-in for the device's security label: on the TV every process reads its own label from
   /proc/self/attr/current; where this machine's kernel has none to give, opening that file opens
   a label of the stand-in's instead. Preloaded by the launcher (LD_PRELOAD); every other open
   passes through unchanged. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <fcntl.h>
#include <stdarg.h>
#include <string.h>
#include <sys/mman.h>
#include <unistd.h>

static const char *LABEL_PATH = "/proc/self/attr/current";

static int label_fd(void)
{
    int fd = memfd_create("smack-label", 0);
    if (fd >= 0) {
        static const char label[] = "User::App::Shared";
        write(fd, label, sizeof label - 1);
        lseek(fd, 0, SEEK_SET);
    }
    return fd;
}

static int is_label(const char *path) { return path && strcmp(path, LABEL_PATH) == 0; }

#define PASS(name, ...) \
    static int (*real)(); \
    if (!real) real = dlsym(RTLD_NEXT, name); \
    return real(__VA_ARGS__);

int open(const char *path, int flags, ...)
{
    va_list ap; va_start(ap, flags); int mode = va_arg(ap, int); va_end(ap);
    if (is_label(path)) return label_fd();
    PASS("open", path, flags, mode)
}

int open64(const char *path, int flags, ...)
{
    va_list ap; va_start(ap, flags); int mode = va_arg(ap, int); va_end(ap);
    if (is_label(path)) return label_fd();
    PASS("open64", path, flags, mode)
}

int openat(int dir, const char *path, int flags, ...)
{
    va_list ap; va_start(ap, flags); int mode = va_arg(ap, int); va_end(ap);
    if (is_label(path)) return label_fd();
    PASS("openat", dir, path, flags, mode)
}

int openat64(int dir, const char *path, int flags, ...)
{
    va_list ap; va_start(ap, flags); int mode = va_arg(ap, int); va_end(ap);
    if (is_label(path)) return label_fd();
    PASS("openat64", dir, path, flags, mode)
}
