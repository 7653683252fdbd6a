/*
 * Stand-in for mcsfl3rtbb.dll, the analysis status blackboard between the solver (acm.exe) and
 * fl3.exe. The solver stand-in (stubs/acm) writes the blackboard of an input file to
 * "<input file>.rtbb", one item per line:
 *   state <n> | progress <n> | stages <n> | stage <n> <name> | status <text>
 *   message <type> <line> <location>|<text>
 * These functions read it for fl3; a command set through a handle is written to
 * "<input file>.rtbb.cmd" for the solver to read. No blackboard file means state Unknown (-1).
 * When a consumer closes its handle on a finished analysis, the blackboard is removed.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define MAX_HANDLES 64
#define UNKNOWN_STATE (-1)

typedef struct { int used; int consumer; char path[4096]; int next_message; } board_t;
static board_t boards[MAX_HANDLES];

static int valid(int h) { return h >= 0 && h < MAX_HANDLES && boards[h].used; }

/* Finds the first line starting with key + ' ' (the n-th such line for messages). */
static int read_item(int h, const char *key, int index, char *out, size_t size)
{
    FILE *f;
    char line[4096];
    size_t len = strlen(key);
    int found = -1;
    if (!valid(h) || !(f = fopen(boards[h].path, "r"))) return 0;
    while (fgets(line, sizeof line, f))
    {
        if (strncmp(line, key, len) != 0 || line[len] != ' ') continue;
        if (++found < index) continue;
        line[strcspn(line, "\r\n")] = 0;
        snprintf(out, size, "%s", line + len + 1);
        fclose(f);
        return 1;
    }
    fclose(f);
    return 0;
}

static int read_int(int h, const char *key, int fallback)
{
    char value[64];
    return read_item(h, key, 0, value, sizeof value) ? atoi(value) : fallback;
}

/*
 * Copies text into a caller buffer; *size returns the length needed. The capacity taken is the
 * value *size comes in with (the caller passes its buffer capacity, or the length it last got
 * back and grew its buffer to), and never less than 16, the smallest buffer fl3 passes.
 */
static int copy_out(const char *text, char *buffer, int *size)
{
    int needed = (int)strlen(text);
    int capacity = *size > 16 ? *size : 16;
    *size = needed;
    if (needed > capacity) return 0;
    memcpy(buffer, text, needed + 1);
    return 1;
}

int GETANALYSISHANDLE(const char *fileName, int accessType)
{
    for (int h = 0; h < MAX_HANDLES; h++)
    {
        if (boards[h].used) continue;
        boards[h].used = 1;
        boards[h].consumer = accessType == 1;
        boards[h].next_message = 0;
        snprintf(boards[h].path, sizeof boards[h].path, "%s.rtbb", fileName);
        return h;
    }
    return -1;
}

int ISVALIDANALYSISHANDLE(int h) { return valid(h); }

int GETANALYSISSTATE(int h) { return read_int(h, "state", UNKNOWN_STATE); }

int GETANALYSISPROGRESS(int h) { return read_int(h, "progress", 0); }

int GETANALYSISTOTALSTAGES(int h) { return read_int(h, "stages", 0); }

int CLOSEANALYSISHANDLE(int h)
{
    int state;
    if (!valid(h)) return 0;
    state = GETANALYSISSTATE(h);
    /* States from Stopped (4) on, and below Unknown, are final. */
    if (boards[h].consumer && (state >= 4 || state < UNKNOWN_STATE)) remove(boards[h].path);
    boards[h].used = 0;
    return 1;
}

int GETANALYSISSTATUS(int h, char *status, int *statusSize)
{
    char text[4096];
    if (!read_item(h, "status", 0, text, sizeof text)) return 0;
    return copy_out(text, status, statusSize);
}

int GETANALYSISCURRENTSTAGE(int h, char *stageName, int *stageNameSize, int *stageNumber)
{
    char text[4096];
    char *name;
    if (!read_item(h, "stage", 0, text, sizeof text)) return 0;
    *stageNumber = (int)strtol(text, &name, 10);
    while (*name == ' ') name++;
    return copy_out(name, stageName, stageNameSize);
}

int HASANALYSISMESSAGE(int h)
{
    char text[4096];
    return read_item(h, "message", boards[h].next_message, text, sizeof text);
}

int GETANALYSISMESSAGE(int h, int *messageType, int *lineNumber, char *location, int *locationSize, char *message, int *messageSize)
{
    char text[4096];
    char *rest, *bar;
    int ok;
    if (!read_item(h, "message", boards[h].next_message, text, sizeof text)) return 0;
    *messageType = (int)strtol(text, &rest, 10);
    *lineNumber = (int)strtol(rest, &rest, 10);
    while (*rest == ' ') rest++;
    bar = strchr(rest, '|');
    if (!bar) return 0;
    *bar = 0;
    ok = copy_out(rest, location, locationSize);
    ok = copy_out(bar + 1, message, messageSize) && ok;
    if (ok) boards[h].next_message++;
    return ok;
}

int SETANALYSISCOMMAND(int h, int command)
{
    char path[4200];
    FILE *f;
    if (!valid(h)) return 0;
    snprintf(path, sizeof path, "%s.cmd", boards[h].path);
    if (!(f = fopen(path, "w"))) return 0;
    fprintf(f, "%d\n", command);
    fclose(f);
    return 1;
}
