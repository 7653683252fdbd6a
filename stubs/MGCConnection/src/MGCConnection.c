/*
 * Stand-in for the native MGCConnection.dll, which is not to be had: the eight functions that
 * DormeVan.DatabaseConnection calls, reading a PLAIN-TEXT connection file (the real file is
 * encrypted; no encryption is made up here). Built as libMGCConnection.dll.so by MGCConnection.targets.
 *
 * File format (INI style; ';' or '#' starts a comment line):
 *
 *   [Install]
 *   ServerType=0            ; 0 stand-alone server, 1 shared, 2 multi-user
 *   [Local]                 ; serverType 0
 *   ServerName=127.0.0.1
 *   InstanceName=SQLEXPRESS ; may be empty
 *   Database0=Breeze        ; Database<N> is the database of type N
 *   AuthenticationMode=1    ; 1 SQL login, anything else Windows authentication
 *   UserName=evtatix
 *   Password=secret
 *   [Shared]                ; serverType 1, same keys
 *
 * serverType -1 selects the section of the installed server type: stand-alone -> Local, else Shared.
 * String getters copy at most MGC_BUFFER_CHARS - 1 characters plus a terminator and return 0 (false)
 * when no file was read or the key is missing. Integer getters return -1 then.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <ctype.h>

#define MGC_BUFFER_CHARS 256
#define MGC_MAX_ENTRIES 64

typedef struct
{
    char section[32];
    char key[64];
    char value[MGC_BUFFER_CHARS];
} Entry;

static Entry entries[MGC_MAX_ENTRIES];
static int entryCount = -1; /* -1: no file read yet */

static char *trim(char *text)
{
    char *end;
    while (isspace((unsigned char)*text)) text++;
    end = text + strlen(text);
    while (end > text && isspace((unsigned char)end[-1])) *--end = '\0';
    return text;
}

static void copyText(char *destination, const char *source, size_t size)
{
    strncpy(destination, source, size - 1);
    destination[size - 1] = '\0';
}

static const char *findValue(const char *section, const char *key)
{
    int i;
    for (i = 0; i < entryCount; i++)
    {
        if (strcmp(entries[i].section, section) == 0 && strcmp(entries[i].key, key) == 0) return entries[i].value;
    }
    return NULL;
}

int GetInstallServerType(void)
{
    const char *value = entryCount < 0 ? NULL : findValue("Install", "ServerType");
    return value == NULL ? -1 : atoi(value);
}

static const char *sectionFor(int serverType)
{
    if (serverType == -1) serverType = GetInstallServerType() == 0 ? 0 : 1;
    if (serverType == 0) return "Local";
    if (serverType == 1) return "Shared";
    return NULL;
}

static int getText(int serverType, const char *key, char *buffer)
{
    const char *section = sectionFor(serverType);
    const char *value = (section == NULL || entryCount < 0) ? NULL : findValue(section, key);
    if (value == NULL || buffer == NULL) return 0;
    copyText(buffer, value, MGC_BUFFER_CHARS);
    return 1;
}

int ReadConnectionFile(const char *path, int canCreateFile)
{
    char line[512];
    char section[32] = "";
    FILE *file = fopen(path, "r");
    if (file == NULL)
    {
        if (!canCreateFile || (file = fopen(path, "w+")) == NULL) return 0;
    }

    entryCount = 0;
    while (fgets(line, sizeof line, file) != NULL)
    {
        char *text = trim(line);
        char *equals;
        if (*text == '\0' || *text == ';' || *text == '#') continue;
        if (*text == '[')
        {
            char *close = strchr(text, ']');
            if (close != NULL) *close = '\0';
            copyText(section, trim(text + 1), sizeof section);
            continue;
        }
        equals = strchr(text, '=');
        if (equals == NULL || entryCount == MGC_MAX_ENTRIES) continue;
        *equals = '\0';
        copyText(entries[entryCount].section, section, sizeof entries[entryCount].section);
        copyText(entries[entryCount].key, trim(text), sizeof entries[entryCount].key);
        copyText(entries[entryCount].value, trim(equals + 1), MGC_BUFFER_CHARS);
        entryCount++;
    }
    fclose(file);
    return 1;
}

int GetServerName(char *serverName, int serverType)
{
    return getText(serverType, "ServerName", serverName);
}

int GetServerInstanceName(char *instanceName, int serverType)
{
    return getText(serverType, "InstanceName", instanceName);
}

int GetDatabaseName(int databaseType, char *databaseName, int serverType)
{
    char key[32];
    snprintf(key, sizeof key, "Database%d", databaseType);
    return getText(serverType, key, databaseName);
}

int GetSQLUserName(char *userName, int serverType)
{
    return getText(serverType, "UserName", userName);
}

int GetSQLUserPassword(char *password, int serverType)
{
    return getText(serverType, "Password", password);
}

int GetServerAuthenticationMode(int serverType)
{
    const char *section = sectionFor(serverType);
    const char *value = (section == NULL || entryCount < 0) ? NULL : findValue(section, "AuthenticationMode");
    return value == NULL ? -1 : atoi(value);
}
