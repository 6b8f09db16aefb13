/*
 * Stand-in for kernel32's GetPrivateProfileString, which Mono does not have: Form1 and QRInfo
 * import it as "kernel32", so the build compiles this file to libkernel32.so beside Security.exe.
 * It reads the key of the section from an ini file (names matched without case, the value
 * trimmed, the default when absent), cuts it to size - 1 and returns its length. A backslash in
 * the path is a separator, as on Windows.
 */
#include <ctype.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>

static char *trim(char *text)
{
    char *end;
    while (isspace((unsigned char)*text))
    {
        text++;
    }
    end = text + strlen(text);
    while (end > text && isspace((unsigned char)end[-1]))
    {
        *--end = '\0';
    }
    return text;
}

int GetPrivateProfileString(const char *section, const char *key, const char *defaultValue,
                            char *value, int size, const char *filePath)
{
    char path[4096], line[4096], *p, *name, *sep;
    const char *found = defaultValue ? defaultValue : "";
    int inSection = 0, length;
    FILE *file;

    snprintf(path, sizeof path, "%s", filePath ? filePath : "");
    for (p = path; *p; p++)
    {
        if (*p == '\\')
        {
            *p = '/';
        }
    }
    file = fopen(path, "r");
    while (file && fgets(line, sizeof line, file))
    {
        name = trim(line);
        if (*name == '[')
        {
            p = strchr(name, ']');
            if (p)
            {
                *p = '\0';
            }
            inSection = strcasecmp(trim(name + 1), section) == 0;
        }
        else if (inSection && (sep = strchr(name, '=')) != NULL)
        {
            *sep = '\0';
            if (strcasecmp(trim(name), key) == 0)
            {
                found = trim(sep + 1);
                break;
            }
        }
    }
    length = size > 0 ? (int)strlen(found) : 0;
    if (length > size - 1)
    {
        length = size - 1;
    }
    if (size > 0)
    {
        memmove(value, found, length);
        value[length] = '\0';
    }
    if (file)
    {
        fclose(file);
    }
    return length;
}
