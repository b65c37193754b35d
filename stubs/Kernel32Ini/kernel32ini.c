/* Stand-in for the INI-file calls of Windows' kernel32 (GetPrivateProfileString, WritePrivateProfileString), which the
   upgrade tool's Global.GetLocalSysParam/SetLocalSysParam (010) reach through DllImport("kernel32"); Mono maps them
   to this library with the dllmap of EVMETOR.UpgradeTool.dll.config. It reads and writes real INI files: "[section]"
   lines and "key=value" lines, names compared without case, lines starting with ';' or '#' are comments. */
#define _GNU_SOURCE
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef struct { char **lines; int count; } ini_t;

static void load(const char *path, ini_t *ini)
{
    ini->lines = NULL;
    ini->count = 0;
    FILE *f = fopen(path, "r");
    if (!f) return;
    char *line = NULL;
    size_t cap = 0;
    ssize_t n;
    while ((n = getline(&line, &cap, f)) >= 0) {
        while (n > 0 && (line[n - 1] == '\n' || line[n - 1] == '\r')) line[--n] = 0;
        ini->lines = realloc(ini->lines, sizeof(char *) * (ini->count + 1));
        ini->lines[ini->count++] = strdup(line);
    }
    free(line);
    fclose(f);
}

static void release(ini_t *ini)
{
    for (int i = 0; i < ini->count; i++) free(ini->lines[i]);
    free(ini->lines);
}

static char *trimmed(const char *s, size_t len)
{
    while (len && isspace((unsigned char)*s)) { s++; len--; }
    while (len && isspace((unsigned char)s[len - 1])) len--;
    return strndup(s, len);
}

/* The name of the section a "[name]" line opens, or NULL for any other line. */
static char *section_of(const char *line)
{
    while (isspace((unsigned char)*line)) line++;
    const char *close = strchr(line, ']');
    return *line == '[' && close ? trimmed(line + 1, close - line - 1) : NULL;
}

/* Whether the line is "key=value" for this key; *value then points after the '='. */
static int key_is(const char *line, const char *key, const char **value)
{
    const char *eq = strchr(line, '=');
    if (!eq || *line == ';' || *line == '#') return 0;
    char *name = trimmed(line, eq - line);
    int same = strcasecmp(name, key) == 0;
    free(name);
    if (same) *value = eq + 1;
    return same;
}

/* The line index of the section's header (-1 if absent); *end is the index of the line after the section. */
static int find_section(const ini_t *ini, const char *section, int *end)
{
    int start = -1;
    for (int i = 0; i < ini->count; i++) {
        char *name = section_of(ini->lines[i]);
        if (!name) continue;
        int same = strcasecmp(name, section) == 0;
        free(name);
        if (start >= 0) { *end = i; return start; }
        if (same) start = i;
    }
    *end = ini->count;
    return start;
}

static int find_key(const ini_t *ini, int start, int end, const char *key, const char **value)
{
    for (int i = start + 1; start >= 0 && i < end; i++)
        if (key_is(ini->lines[i], key, value)) return i;
    return -1;
}

/* Copies the key's value (or def when the section or key is absent) into buf of size chars; returns its length. */
int GetPrivateProfileString(const char *section, const char *key, const char *def, char *buf, int size, const char *path)
{
    ini_t ini;
    load(path, &ini);
    int end, start = section ? find_section(&ini, section, &end) : -1;
    const char *value = NULL;
    char *found = NULL;
    if (key && find_key(&ini, start, end, key, &value) >= 0)
        found = trimmed(value, strlen(value));
    const char *result = found ? found : def ? def : "";
    int n = 0;
    if (size > 0) {
        n = (int)strlen(result);
        if (n > size - 1) n = size - 1;
        memcpy(buf, result, n);
        buf[n] = 0;
    }
    free(found);
    release(&ini);
    return n;
}

/* Sets key=value in the section, adding the section or key where missing; a NULL value removes the key and a NULL key
   the whole section. Returns nonzero on success. */
long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *path)
{
    if (!section) return 0;
    ini_t ini;
    load(path, &ini);
    int end, start = find_section(&ini, section, &end);
    int skip_from = -1, skip_to = -1, replace_at = -1, insert_at = -1;
    char *line = NULL;
    if (key && value) {
        line = malloc(strlen(key) + strlen(value) + 2);
        sprintf(line, "%s=%s", key, value);
    }
    const char *old;
    if (start >= 0 && !key) {
        skip_from = start;
        skip_to = end;
    } else if (start >= 0 && (replace_at = find_key(&ini, start, end, key, &old)) < 0) {
        insert_at = end;
        while (insert_at > start + 1 && ini.lines[insert_at - 1][0] == 0) insert_at--;
    }
    FILE *f = fopen(path, "w");
    if (f) {
        for (int i = 0; i <= ini.count; i++) {
            if (i == insert_at && line) fprintf(f, "%s\n", line);
            if (i == ini.count) break;
            if (i >= skip_from && i < skip_to) continue;
            if (i == replace_at) {
                if (line) fprintf(f, "%s\n", line);
                continue;
            }
            fprintf(f, "%s\n", ini.lines[i]);
        }
        if (start < 0 && line) fprintf(f, "[%s]\n%s\n", section, line);
        fclose(f);
    }
    free(line);
    release(&ini);
    return f != NULL;
}
