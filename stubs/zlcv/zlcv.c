/*
 * Stand-in for the native licence library zlcv (zlcv_64 / zlcv_32), which is not served here.
 * It exports the entry points Brisalix.Licensing/src/BrisalixInterop.cs declares (Cdecl, ANSI
 * strings, BOOL results). GetHWID computes a hardware id from this machine; the licence file format
 * is not known here, so every licence file is invalid: OpenLicenseFile gives NULL, and every other
 * call answers "no" with empty outputs, whatever handle it is given.
 */
#include <stdio.h>
#include <string.h>
#include <unistd.h>

#if defined(_WIN32)
#define ZLCV_EXPORT __declspec(dllexport)
#else
#define ZLCV_EXPORT __attribute__((visibility("default")))
#endif

static void clear_text(char *text, int length)
{
    if (text != NULL && length > 0)
    {
        text[0] = '\0';
    }
}

/* Reads the first line of a file into buf; gives its length, 0 when the file can't be read. */
static size_t read_first_line(const char *path, char *buf, size_t size)
{
    FILE *file = fopen(path, "r");
    size_t length = 0;
    if (file == NULL)
    {
        return 0;
    }
    if (fgets(buf, (int)size, file) != NULL)
    {
        length = strcspn(buf, "\r\n");
        buf[length] = '\0';
    }
    fclose(file);
    return length;
}

/* Hardware id: FNV-1a 64-bit hash of the machine id (or the host name), as XXXX-XXXX-XXXX-XXXX. */
ZLCV_EXPORT int GetHWID(char *outHardwareId, int bufferLength)
{
    char source[256] = { 0 };
    unsigned long long hash = 14695981039346656037ULL;
    size_t length, i;

    clear_text(outHardwareId, bufferLength);
    if (outHardwareId == NULL || bufferLength < 20)
    {
        return 0;
    }
    length = read_first_line("/etc/machine-id", source, sizeof(source));
    if (length == 0)
    {
        length = read_first_line("/var/lib/dbus/machine-id", source, sizeof(source));
    }
    if (length == 0 && gethostname(source, sizeof(source) - 1) == 0)
    {
        length = strlen(source);
    }
    if (length == 0)
    {
        return 0;
    }
    for (i = 0; i < length; i++)
    {
        hash ^= (unsigned char)source[i];
        hash *= 1099511628211ULL;
    }
    snprintf(outHardwareId, (size_t)bufferLength, "%04X-%04X-%04X-%04X",
             (unsigned)(hash >> 48) & 0xFFFF, (unsigned)(hash >> 32) & 0xFFFF,
             (unsigned)(hash >> 16) & 0xFFFF, (unsigned)hash & 0xFFFF);
    return 1;
}

ZLCV_EXPORT void *OpenLicenseFile(const char *licenseFileName)
{
    (void)licenseFileName;
    return NULL;
}

ZLCV_EXPORT int DoesLicenseHWIDMatch(void *license)
{
    (void)license;
    return 0;
}

ZLCV_EXPORT int GetLicenseHWID(void *license, char *outHardwareId, int bufferLength)
{
    (void)license;
    clear_text(outHardwareId, bufferLength);
    return 0;
}

ZLCV_EXPORT void CloseLicenseFile(void *license)
{
    (void)license;
}

ZLCV_EXPORT int GetFeatureCount(void *license)
{
    (void)license;
    return 0;
}

ZLCV_EXPORT int GetLicenseData(void *license, int nLicense, int *count, char *outName, int nameLength,
                               char *outDescription, int descriptionLength, char *outUnits, int unitsLength,
                               unsigned int *startDate, unsigned int *endDate)
{
    (void)license;
    (void)nLicense;
    if (count != NULL)
    {
        *count = 0;
    }
    clear_text(outName, nameLength);
    clear_text(outDescription, descriptionLength);
    clear_text(outUnits, unitsLength);
    if (startDate != NULL)
    {
        *startDate = 0;
    }
    if (endDate != NULL)
    {
        *endDate = 0;
    }
    return 0;
}

ZLCV_EXPORT int GetLicenseDescription(void *license, char *outDescription, int bufferLength)
{
    (void)license;
    clear_text(outDescription, bufferLength);
    return 0;
}
