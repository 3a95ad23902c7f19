/*
 * Stand-in for the Windows calls that EvleRen.Common makes through DllImport, for machines
 * without Windows: kernel32's GetPrivateProfileString and WritePrivateProfileString (IniHelper)
 * and Netapi32's NetUserEnum and NetApiBufferFree (WindowsUserHelper). Mono maps "kernel32" and
 * "Netapi32.dll " to this library through EvleRen.Common.dll.config; EvleRen.Common.csproj builds
 * it with gcc when not on Windows.
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <pwd.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* A '\' in a path is a separator, as on Windows. */
static char *unix_path(const char *path)
{
    char *copy = strdup(path), *c;
    for (c = copy; *c; c++)
        if (*c == '\\')
            *c = '/';
    return copy;
}

static char *trim(char *s)
{
    char *end;
    while (isspace((unsigned char)*s))
        s++;
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1]))
        *--end = '\0';
    return s;
}

/* For a trimmed line "[name]": 1 with the name matched against section (case-insensitive),
   0 when another section starts; -1 when the line is no section header. */
static int section_line(char *t, const char *section)
{
    char *close;
    if (*t != '[' || (close = strchr(t, ']')) == NULL)
        return -1;
    *close = '\0';
    return strcasecmp(trim(t + 1), section) == 0;
}

/* For a trimmed line "key=value": the value when the key matches (case-insensitive), else NULL. */
static char *key_value(char *t, const char *key)
{
    char *eq = strchr(t, '=');
    if (eq == NULL)
        return NULL;
    *eq = '\0';
    return strcasecmp(trim(t), key) == 0 ? trim(eq + 1) : NULL;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *retVal, int size, const char *filePath)
{
    char *path = unix_path(filePath), *line = NULL, *found = NULL;
    const char *value = def ? def : "";
    size_t cap = 0;
    int in = 0, n = 0, s;
    FILE *f = fopen(path, "r");
    if (f) {
        while (found == NULL && getline(&line, &cap, f) != -1) {
            char *t = trim(line), *v;
            if ((s = section_line(t, section)) >= 0)
                in = s;
            else if (in && (v = key_value(t, key)) != NULL)
                found = strdup(v);
        }
        free(line);
        fclose(f);
    }
    free(path);
    if (found)
        value = found;
    if (size > 0) {
        n = (int)strlen(value);
        if (n > size - 1)
            n = size - 1;
        memcpy(retVal, value, n);
        retVal[n] = '\0';
    }
    free(found);
    return n;
}

int64_t WritePrivateProfileString(const char *section, const char *key, const char *val,
                                  const char *filePath)
{
    char *path = unix_path(filePath), *line = NULL, *out = NULL;
    size_t cap = 0, outlen = 0;
    int in = 0, seen = 0, done = 0, s;
    ssize_t len;
    FILE *o = open_memstream(&out, &outlen), *f = fopen(path, "r");
    if (f) {
        while ((len = getline(&line, &cap, f)) != -1) {
            char *copy = strdup(line), *t = trim(copy);
            if ((s = section_line(t, section)) >= 0) {
                if (in && !done) {
                    fprintf(o, "%s=%s\n", key, val);
                    done = 1;
                }
                in = s;
                seen |= s;
            } else if (in && !done && key_value(t, key) != NULL) {
                fprintf(o, "%s=%s\n", key, val);
                done = 1;
                free(copy);
                continue;
            }
            fputs(line, o);
            if (line[len - 1] != '\n')
                fputc('\n', o);
            free(copy);
        }
        free(line);
        fclose(f);
    }
    if (!done) {
        if (!seen)
            fprintf(o, "[%s]\n", section);
        fprintf(o, "%s=%s\n", key, val);
    }
    fclose(o);
    f = fopen(path, "w");
    free(path);
    if (f == NULL) {
        free(out);
        return 0;
    }
    fwrite(out, 1, outlen, f);
    fclose(f);
    free(out);
    return 1;
}

/* Level 0 only: an array of USER_INFO_0 (one UTF-16 name pointer each) followed by the names,
   all in one buffer for NetApiBufferFree. */
int NetUserEnum(const uint16_t *servername, int level, int filter, void **bufptr, int prefmaxlen,
                int *entriesread, int *totalentries, int *resume_handle)
{
    struct passwd *pw;
    size_t count = 0, chars = 0, i = 0;
    char *buffer;
    uint16_t **names, *text;
    const char *c;

    setpwent();
    while ((pw = getpwent()) != NULL) {
        count++;
        chars += strlen(pw->pw_name) + 1;
    }
    endpwent();

    buffer = malloc(count * sizeof(uint16_t *) + chars * sizeof(uint16_t) + 1);
    names = (uint16_t **)buffer;
    text = (uint16_t *)(buffer + count * sizeof(uint16_t *));
    setpwent();
    while (i < count && (pw = getpwent()) != NULL) {
        names[i++] = text;
        for (c = pw->pw_name; *c; c++)
            *text++ = (unsigned char)*c;
        *text++ = 0;
    }
    endpwent();

    *bufptr = buffer;
    *entriesread = (int)i;
    *totalentries = (int)i;
    *resume_handle = 0;
    return 0;
}

int NetApiBufferFree(void *buffer)
{
    free(buffer);
    return 0;
}
