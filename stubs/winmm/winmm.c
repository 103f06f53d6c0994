/*
 * Stand-in for winmm's MCI string interface (mciSendStringA, mciGetErrorStringA) and kernel32's
 * GetShortPathNameA, which do not exist on Linux. Mono maps winmm.dll and kernel32.dll to this
 * library with <dllmap> in v3Simulator.exe.config and v3Config.exe.config.
 *
 * It is a device with no sound: it answers the MCI command strings that VideoPlayer (002) and
 * MediaPlayer (001) send for the file each alias opened, keeping per-alias state. The mode is
 * "stopped", "playing" or "paused"; while playing, the position advances with wall-clock time
 * (scaled by SET SPEED, 1000 = normal) up to the end of the range, then stops (or starts over
 * with REPEAT). Times are in milliseconds (the only time format accepted).
 *
 * The length comes from the file: a WAV file's header (data size / byte rate), an MP3 file's
 * first frame bit rate (constant bit rate assumed, ID3v2 tag skipped); any other file is taken
 * to be 128 kbit/s audio, so its length is its size / 16 ms. WINDOW succeeds only for files with a
 * video extension, as MCI's video devices accept a window and its audio devices do not.
 * GetShortPathNameA copies the path unchanged (Linux has no short names).
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <time.h>

enum { STOPPED, PLAYING, PAUSED };

enum {
    ERR_NONE, ERR_COMMAND, ERR_ALIAS, ERR_FILE, ERR_DUPLICATE, ERR_UNSUPPORTED, ERR_PARAMETER,
    ERR_RANGE, ERR_FULL
};

static const char *error_text[] = {
    "The command completed.",
    "The command is not recognized.",
    "No device is open under that alias.",
    "The file cannot be found.",
    "The alias is already in use.",
    "The device does not support this command.",
    "A parameter is missing or not recognized.",
    "The value is out of range for this device.",
    "Too many devices are open."
};

#define MAX_DEVICES 64

struct device {
    int used;
    char alias[64];
    int video;
    int mode;
    long length;
    long position;   /* position when the current play started, or the position when not playing */
    long to;         /* end of the current play range */
    long from;       /* start of the current play range, for REPEAT */
    int repeat;
    double started;  /* wall-clock ms when the current play started */
    long volume;
    long speed;
};

static struct device devices[MAX_DEVICES];
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static double now_ms(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec * 1000.0 + ts.tv_nsec / 1e6;
}

/* Brings position and mode up to date for a playing device. */
static long current_position(struct device *d)
{
    if (d->mode != PLAYING)
        return d->position;
    long pos = d->position + (long)((now_ms() - d->started) * d->speed / 1000.0);
    if (pos < d->to)
        return pos;
    if (d->repeat && d->to > d->from)
        return d->from + (pos - d->from) % (d->to - d->from);
    d->mode = STOPPED;
    d->position = d->to;
    return d->to;
}

static unsigned long le32(const unsigned char *p)
{
    return p[0] | p[1] << 8 | p[2] << 16 | (unsigned long)p[3] << 24;
}

/* Length in ms from the file's header (WAV, MP3), else its size at 128 kbit/s. */
static long file_length(const char *path, long size)
{
    unsigned char h[4096];
    FILE *f = fopen(path, "rb");
    size_t n = f ? fread(h, 1, sizeof h, f) : 0;
    if (f)
        fclose(f);
    if (n >= 12 && !memcmp(h, "RIFF", 4) && !memcmp(h + 8, "WAVE", 4)) {
        unsigned long rate = 0, at = 12;
        while (at + 8 <= n) {
            unsigned long chunk = le32(h + at + 4);
            if (!memcmp(h + at, "fmt ", 4) && at + 20 <= n)
                rate = le32(h + at + 16);
            if (!memcmp(h + at, "data", 4) && rate)
                return (long)(chunk * 1000.0 / rate);
            at += 8 + chunk + (chunk & 1);
        }
    }
    long skip = 0;
    if (n >= 10 && !memcmp(h, "ID3", 3))
        skip = 10 + ((h[6] & 0x7f) << 21 | (h[7] & 0x7f) << 14 | (h[8] & 0x7f) << 7 | (h[9] & 0x7f));
    if (skip + 4 <= (long)n && h[skip] == 0xff && (h[skip + 1] & 0xe6) == 0xe2) {
        static const int mpeg1[] = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 };
        static const int mpeg2[] = { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 };
        int index = h[skip + 2] >> 4;
        int kbps = index < 15 ? ((h[skip + 1] & 0x18) == 0x18 ? mpeg1 : mpeg2)[index] : 0;
        if (kbps)
            return (size - skip) * 8 / kbps;
    }
    return size / 16;
}

static int is_video(const char *path)
{
    static const char *ext[] = { ".avi", ".mpg", ".mpeg", ".wmv", ".asf", ".mp4", ".mov", ".mkv" };
    const char *dot = strrchr(path, '.');
    for (size_t i = 0; dot && i < sizeof ext / sizeof ext[0]; i++)
        if (!strcasecmp(dot, ext[i]))
            return 1;
    return 0;
}

static struct device *find(const char *alias)
{
    for (int i = 0; i < MAX_DEVICES; i++)
        if (devices[i].used && !strcasecmp(devices[i].alias, alias))
            return &devices[i];
    return NULL;
}

/* "OPEN <path> ALIAS <alias>": the path may hold spaces, so the last " ALIAS " splits it. */
static int open_device(char *rest)
{
    char *split = NULL;
    for (char *p = rest; (p = strcasestr(p, " alias ")) != NULL; p++)
        split = p;
    if (!split)
        return ERR_PARAMETER;
    *split = '\0';
    char alias[64];
    if (sscanf(split + 7, "%63s", alias) != 1)
        return ERR_PARAMETER;
    char *path = rest;
    size_t len = strlen(path);
    if (len >= 2 && path[0] == '"' && path[len - 1] == '"') {
        path[len - 1] = '\0';
        path++;
    }
    struct stat st;
    if (stat(path, &st) != 0 || !S_ISREG(st.st_mode))
        return ERR_FILE;
    if (find(alias))
        return ERR_DUPLICATE;
    for (int i = 0; i < MAX_DEVICES; i++) {
        struct device *d = &devices[i];
        if (!d->used) {
            memset(d, 0, sizeof *d);
            d->used = 1;
            strcpy(d->alias, alias);
            d->video = is_video(path);
            d->mode = STOPPED;
            d->length = file_length(path, (long)st.st_size);
            d->volume = 1000;
            d->speed = 1000;
            return ERR_NONE;
        }
    }
    return ERR_FULL;
}

static int number(const char *word, long *value)
{
    char *end;
    if (!word)
        return 0;
    *value = strtol(word, &end, 10);
    return *end == '\0' && end != word;
}

static int reply(char *buffer, int size, long value, const char *text)
{
    char s[32];
    if (!text) {
        snprintf(s, sizeof s, "%ld", value);
        text = s;
    }
    if (buffer && size > 0)
        snprintf(buffer, size, "%s", text);
    return ERR_NONE;
}

static int command(char *cmd, char *buffer, int size)
{
    while (isspace((unsigned char)*cmd))
        cmd++;
    if (!strncasecmp(cmd, "open ", 5))
        return open_device(cmd + 5);
    char *w[9] = { 0 };
    int n = 0;
    for (char *t = strtok(cmd, " \t"); t && n < 8; t = strtok(NULL, " \t"))
        w[n++] = t;
    if (n < 2)
        return ERR_COMMAND;
    struct device *d = find(w[1]);
    if (!d)
        return ERR_ALIAS;
    long value;
    if (!strcasecmp(w[0], "close")) {
        d->used = 0;
        return ERR_NONE;
    }
    if (!strcasecmp(w[0], "window"))
        return d->video ? ERR_NONE : ERR_UNSUPPORTED;
    if (!strcasecmp(w[0], "status") && n >= 3) {
        if (!strcasecmp(w[2], "mode")) {
            current_position(d);
            return reply(buffer, size, 0, d->mode == PLAYING ? "playing" : d->mode == PAUSED ? "paused" : "stopped");
        }
        if (!strcasecmp(w[2], "length"))
            return reply(buffer, size, d->length, NULL);
        if (!strcasecmp(w[2], "position"))
            return reply(buffer, size, current_position(d), NULL);
        if (!strcasecmp(w[2], "volume"))
            return reply(buffer, size, d->volume, NULL);
        return ERR_PARAMETER;
    }
    if (!strcasecmp(w[0], "set") && n >= 4 && !strcasecmp(w[2], "time") && !strcasecmp(w[3], "format"))
        return n == 5 && !strcasecmp(w[4], "ms") ? ERR_NONE : ERR_PARAMETER;
    if (!strcasecmp(w[0], "set") && n == 4 && !strcasecmp(w[2], "speed") && number(w[3], &value) && value >= 0) {
        d->position = current_position(d);
        d->started = now_ms();
        d->speed = value;
        return ERR_NONE;
    }
    if (!strcasecmp(w[0], "setaudio") && n == 5 && !strcasecmp(w[2], "volume") && !strcasecmp(w[3], "to")
        && number(w[4], &value) && value >= 0) {
        d->volume = value;
        return ERR_NONE;
    }
    if (!strcasecmp(w[0], "play")) {
        long from = current_position(d), to = d->length;
        int repeat = 0;
        for (int i = 2; i < n; i++) {
            if (!strcasecmp(w[i], "from") && number(w[i + 1], &from))
                i++;
            else if (!strcasecmp(w[i], "to") && number(w[i + 1], &to))
                i++;
            else if (!strcasecmp(w[i], "repeat"))
                repeat = 1;
            else
                return ERR_PARAMETER;
        }
        if (from < 0 || to > d->length || from > to)
            return ERR_RANGE;
        d->mode = PLAYING;
        d->position = d->from = from;
        d->to = to;
        d->repeat = repeat;
        d->started = now_ms();
        current_position(d);
        return ERR_NONE;
    }
    if (!strcasecmp(w[0], "pause") || !strcasecmp(w[0], "stop")) {
        d->position = current_position(d);
        if (d->mode == PLAYING || !strcasecmp(w[0], "stop"))
            d->mode = !strcasecmp(w[0], "stop") ? STOPPED : PAUSED;
        return ERR_NONE;
    }
    if (!strcasecmp(w[0], "resume")) {
        if (d->mode == PAUSED) {
            d->mode = PLAYING;
            d->started = now_ms();
        }
        return ERR_NONE;
    }
    if (!strcasecmp(w[0], "seek") && n == 4 && !strcasecmp(w[2], "to")) {
        if (!number(w[3], &value))
            return ERR_PARAMETER;
        if (value < 0 || value > d->length)
            return ERR_RANGE;
        d->mode = STOPPED;
        d->position = value;
        return ERR_NONE;
    }
    return ERR_COMMAND;
}

int mciSendStringA(const char *cmd, char *buffer, int size, void *callback)
{
    (void)callback;
    if (buffer && size > 0)
        buffer[0] = '\0';
    if (!cmd)
        return ERR_COMMAND;
    char *copy = strdup(cmd);
    pthread_mutex_lock(&lock);
    int result = command(copy, buffer, size);
    pthread_mutex_unlock(&lock);
    free(copy);
    return result;
}

int mciGetErrorStringA(int code, char *text, int size)
{
    if (code < 0 || code >= (int)(sizeof error_text / sizeof error_text[0]) || !text || size <= 0)
        return 0;
    snprintf(text, size, "%s", error_text[code]);
    return 1;
}

int GetShortPathNameA(const char *path, char *buffer, int size)
{
    struct stat st;
    if (!path || stat(path, &st) != 0)
        return 0;
    int len = (int)strlen(path);
    if (!buffer || size <= len)
        return len + 1;
    memcpy(buffer, path, len + 1);
    return len;
}
