/* Stand-in for afpprint_win32_dyn_2.5.0.0_20.dll, the dotted-paper print library that 002_Evmetix AFDPrinter wraps.
   It lists no printer, or the one that the environment variable AFPPRINT_PRINTER names, and prints nothing:
   afdPrintSpecified checks the job (printer, page range within the document's pages) and accepts it. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct { int count; char name[256]; } PrinterList;

PrinterList *afdPrinterListCreate(void)
{
    PrinterList *list = calloc(1, sizeof *list);
    const char *name = getenv("AFPPRINT_PRINTER");
    if (name && *name)
    {
        list->count = 1;
        strncpy(list->name, name, sizeof list->name - 1);
    }
    return list;
}

void afdPrinterListDestroy(PrinterList **list)
{
    free(*list);
    *list = NULL;
}

int afdPrintGetNumberofPrinters(PrinterList *list) { return list->count; }

int afdPrintGetDefaultPrinter(PrinterList *list) { return list->count ? 0 : -1; }

/* The managed side marshals the result as a string and frees it, so it gets a copy. */
char *afdPrintGetNameReference(PrinterList *list, int printer)
{
    return printer >= 0 && printer < list->count ? strdup(list->name) : NULL;
}

/* Pages are counted from the "page" lines of the document stand-in's format (see afpdocument.c). */
int afdPrintSpecified(const char *file, int startPage, int endPage, int startCopy, int endCopy, int printer,
                      const char *options, void *license, int numberOfLicenses)
{
    PrinterList *list = afdPrinterListCreate();
    int pages = 0, ok = printer >= 0 && printer < list->count;
    char line[256];
    FILE *f = fopen(file, "rb");
    free(list);
    if (!f)
        return -1;
    while (fgets(line, sizeof line, f))
        pages += strncmp(line, "page ", 5) == 0;
    fclose(f);
    return ok && startPage >= 0 && startPage <= endPage && endPage < pages ? 0 : -2;
}
