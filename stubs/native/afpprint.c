/* Stand-in for afpprint_win32_dyn_2.5.0.0_20.dll, the dotted-paper print library that the Evmetix AFDPrinter wraps.
   It lists no printer, or the one that the environment variable AFPPRINT_PRINTER names, and prints nothing:
   afdPrintSpecified checks the job (document, printer, page range) and accepts it. */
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

/* A reference into the list: the caller doesn't free it. */
char *afdPrintGetNameReference(PrinterList *list, int printer)
{
    return printer >= 0 && printer < list->count ? list->name : NULL;
}

int afdPrintSpecified(const char *file, int startPage, int endPage, int startCopy, int endCopy, int printer,
                      const char *options, void *license, int numberOfLicenses)
{
    PrinterList *list = afdPrinterListCreate();
    int ok = printer >= 0 && printer < list->count && startPage >= 0 && startPage <= endPage;
    FILE *f = fopen(file, "rb");
    free(list);
    if (f)
        fclose(f);
    return f ? (ok ? 0 : -2) : -1;
}
