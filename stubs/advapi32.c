/* Stand-in for the Windows logon: advapi32's LogonUser and kernel32's CloseHandle, built as
 * libadvapi32.dll.so and libkernel32.dll.so. LogonUser accepts only an account listed, one a line as
 * DOMAIN\user:password, in the file that PEGASUS_LOGON_ACCOUNTS names; it refuses every other. */
#include <iconv.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* UTF-16 to UTF-8, at most size - 1 bytes. */
static void to_utf8(const uint16_t *in, char *out, size_t size)
{
    size_t length = 0, out_left = size - 1;
    char *from = (char *)in;

    while (in && in[length])
        length++;
    length *= sizeof *in;
    iconv_t cd = iconv_open("UTF-8", "UTF-16LE");
    iconv(cd, &from, &length, &out, &out_left);
    iconv_close(cd);
    *out = '\0';
}

int LogonUser(const uint16_t *user, const uint16_t *domain, const uint16_t *password,
              int logon_type, int logon_provider, void **token)
{
    char u[256], d[256], p[256], line[1024];
    const char *path = getenv("PEGASUS_LOGON_ACCOUNTS");
    FILE *accounts = path ? fopen(path, "r") : NULL;
    int accepted = 0;

    (void)logon_type;
    (void)logon_provider;
    *token = NULL;
    if (!accounts)
        return 0;

    to_utf8(user, u, sizeof u);
    to_utf8(domain, d, sizeof d);
    to_utf8(password, p, sizeof p);
    while (!accepted && fgets(line, sizeof line, accounts)) {
        char *slash = strchr(line, '\\');
        char *colon = strchr(line, ':');
        if (!slash || !colon || colon < slash)
            continue;
        *slash = *colon = '\0';
        colon[1 + strcspn(colon + 1, "\r\n")] = '\0';
        accepted = strcasecmp(line, d) == 0 && strcasecmp(slash + 1, u) == 0 && strcmp(colon + 1, p) == 0;
    }
    fclose(accounts);

    if (accepted)
        *token = (void *)1;
    return accepted;
}

int CloseHandle(void *handle)
{
    return handle != NULL;
}
