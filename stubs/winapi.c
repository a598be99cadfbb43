/* Stand-in for the Windows DLL calls that SoftPhone makes and Mono lacks: shell32's
   SHGetKnownFolderPath (Logger.LOG_PATH) and kernel32's Get/WritePrivateProfileString (iniUtil).
   The build compiles this file into libshell32.so and libkernel32.so beside SoftPhone.exe. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

#define E_FAIL ((int)0x80004005)

/* Every known folder is the per-user data folder here: $XDG_DATA_HOME, else $HOME/.local/share. */
int SHGetKnownFolderPath(const void *rfid, unsigned int flags, void *token, char **path)
{
    const char *data = getenv("XDG_DATA_HOME");
    const char *home = getenv("HOME");
    *path = NULL;
    if (data != NULL && *data != '\0') {
        *path = strdup(data);
    } else if (home != NULL) {
        *path = malloc(strlen(home) + sizeof "/.local/share");
        if (*path != NULL) sprintf(*path, "%s/.local/share", home);
    }
    return *path != NULL ? 0 : E_FAIL;
}

/* The path arrives as <dir>\config.ini: native code needs slashes. */
static char *unix_path(const char *path)
{
    char *p, *copy = strdup(path);
    for (p = copy; p != NULL && *p; p++) if (*p == '\\') *p = '/';
    return copy;
}

static const char *skip_space(const char *s)
{
    while (isspace((unsigned char)*s)) s++;
    return s;
}

/* Length of s without its trailing white space. */
static size_t trimmed_len(const char *s, size_t len)
{
    while (len > 0 && isspace((unsigned char)s[len - 1])) len--;
    return len;
}

/* Is this line a header, and is it [section]? */
static int is_header(const char *line, const char *section, int *match)
{
    const char *s = skip_space(line), *end;
    if (*s != '[' || (end = strchr(s, ']')) == NULL) return 0;
    s = skip_space(s + 1);
    *match = trimmed_len(s, end - s) == strlen(section) && strncasecmp(s, section, strlen(section)) == 0;
    return 1;
}

/* The value of the line if its key is key, else NULL. */
static const char *key_value(const char *line, const char *key)
{
    const char *s = skip_space(line), *eq = strchr(s, '=');
    if (eq == NULL || trimmed_len(s, eq - s) != strlen(key) || strncasecmp(s, key, strlen(key)) != 0) return NULL;
    return skip_space(eq + 1);
}

static char *read_file(const char *path)
{
    FILE *f = fopen(path, "rb");
    char *text;
    long len;
    if (f == NULL) return NULL;
    fseek(f, 0, SEEK_END);
    len = ftell(f);
    rewind(f);
    text = malloc(len + 1);
    if (text != NULL) text[fread(text, 1, len, f)] = '\0';
    fclose(f);
    return text;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *ret, int size, const char *file)
{
    char *path = unix_path(file), *text = read_file(path), *line, *next;
    const char *value = def != NULL ? def : "", *found;
    size_t len = strlen(value);
    int in_section = 0, match;

    for (line = text; line != NULL && *line; line = next) {
        next = strchr(line, '\n');
        if (next != NULL) *next++ = '\0';
        if (is_header(line, section, &match)) {
            in_section = match;
        } else if (in_section && (found = key_value(line, key)) != NULL) {
            value = found;
            len = trimmed_len(found, strlen(found));
            break;
        }
    }
    if (size > 0) {
        if (len > (size_t)size - 1) len = size - 1;
        memcpy(ret, value, len);
        ret[len] = '\0';
    }
    free(text);
    free(path);
    return size > 0 ? (int)len : 0;
}

/* Replaces key in [section], or adds it (and the section, and the file); every other line stays. */
long WritePrivateProfileString(const char *section, const char *key, const char *val, const char *file)
{
    char *path = unix_path(file), *text = read_file(path), *line, *next, *eol;
    char *replace_at = NULL, *replace_end = NULL, *insert_at = NULL;
    int in_section = 0, header, match = 0;
    FILE *f;

    for (line = text; line != NULL && *line && replace_at == NULL; line = next) {
        eol = strchr(line, '\n');
        next = eol != NULL ? eol + 1 : line + strlen(line);
        if (eol != NULL) *eol = '\0';
        header = is_header(line, section, &match);
        if (header && in_section) {
            next = NULL;
        } else if (header) {
            in_section = match;
            if (match) insert_at = next;
        } else if (in_section && key_value(line, key) != NULL) {
            replace_at = line;
            replace_end = next;
        } else if (in_section && *skip_space(line) != '\0') {
            insert_at = next;
        }
        if (eol != NULL) *eol = '\n';
        if (next == NULL) break;
    }

    f = fopen(path, "wb");
    if (f != NULL) {
        char *end = text != NULL ? text + strlen(text) : NULL;
        char *at = replace_at != NULL ? replace_at : insert_at != NULL ? insert_at : end;
        if (text != NULL) fwrite(text, 1, at - text, f);
        if (at != NULL && at > text && at[-1] != '\n') fputc('\n', f);
        if (insert_at == NULL && replace_at == NULL) fprintf(f, "[%s]\n", section);
        fprintf(f, "%s=%s\n", key, val);
        if (text != NULL) fputs(replace_at != NULL ? replace_end : at, f);
        fclose(f);
    }
    free(text);
    free(path);
    return f != NULL;
}
