/* Stands in for the Windows wininet URL cache functions that DeleteCache (013) calls. This machine has no
   Internet Explorer cache: every search finds no group and no entry (ERROR_NO_MORE_ITEMS), and nothing can be
   deleted (ERROR_FILE_NOT_FOUND), reported through errno, where Mono reads the last error. */
#include <errno.h>
#include <stddef.h>

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_NO_MORE_ITEMS 259

static void *none(int error)
{
    errno = error;
    return NULL;
}

void *FindFirstUrlCacheGroup(int flags, int filter, void *condition, int conditionSize, long long *groupId, void *reserved)
{
    return none(ERROR_NO_MORE_ITEMS);
}

int FindNextUrlCacheGroup(void *find, long long *groupId, void *reserved)
{
    return none(ERROR_NO_MORE_ITEMS) != NULL;
}

int DeleteUrlCacheGroup(long long groupId, int flags, void *reserved)
{
    return none(ERROR_FILE_NOT_FOUND) != NULL;
}

void *FindFirstUrlCacheEntry(const void *pattern, void *entryInfo, int *entryInfoSize)
{
    return none(ERROR_NO_MORE_ITEMS);
}

int FindNextUrlCacheEntry(void *find, void *entryInfo, int *entryInfoSize)
{
    return none(ERROR_NO_MORE_ITEMS) != NULL;
}

int DeleteUrlCacheEntryA(const char *url)
{
    return none(ERROR_FILE_NOT_FOUND) != NULL;
}
