/* Stand-in for afpdocument_win32_dyn_2.5.0.0_20.dll, the notebook-document (AFD) library that 002_Evmetix wraps;
   it exports only the functions that the wrappers call. A document is one text file, a record a line:
     AFD 2.5                    the version (first line); then "guid 0x1f", "title Text", "author Text", "pattern main.pattern"
     range 1 9                  page addresses: page p of copy c lies at 1st + c * (number of pages) + p (1st = 1 without range)
     page 4000 5000 1 pages/0   a page template (the n-th is page n-1): width, height, has a pattern, base path
     area pages/0 0 4 0 0 4000 0 4000 5000 0 5000
                                a shape of the templates at that base path: feature level, n, then n "x y"
                                (level 0 is the page's umbrella area: its bounds crop the page)
     image pages/0 bg.eps       a bitmap of the templates at that base path
     stroke 1 1000 2 10 10 0 20 20 8
                                a stroke on page address 1 begun at time 1000: n, then n "x y d" (d: ms since it began)
     file userdata/lsac_data/bg.png 1234   a resource file: its size, a newline, then its bytes
   Coordinates are in AU (1 AU = 0.0375 mm, 677 to the inch). Strokes lie under "data", user data files under "userdata/". */
#include <errno.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct { unsigned short x, y, d; } Vertex;
typedef struct { int n; Vertex v[]; } Shape;
typedef struct { unsigned long long id; Shape *shape; char *name; } Entry;
typedef struct { int n; Entry *e; } Coll; /* area, stroke and graphics collections */
typedef struct { Coll *c; int pos; } Iter;
typedef struct { char kind; char path[512]; unsigned long long a, b; Shape *shape; char *data; long len; } Item; /* data: bytes or image name */
typedef struct Doc Doc;
typedef struct { Doc *doc; int nbr, w, h, pattern; char base[256]; } Template;
typedef struct { Doc *doc; long long pa; } PageInstance;
typedef struct { Doc *doc; char path[512]; } File;
struct Doc
{
    char path[1024], version[16], guid[64], title[256], author[256], pattern[256];
    long long start, stop;
    int nt, ni, nowned;
    Template **t;
    Item *items;  /* kind: a(rea) i(mage) s(troke) f(ile) */
    void **owned;
};

static Shape *shape_new(int n)
{
    Shape *s = calloc(1, sizeof(Shape) + n * sizeof(Vertex));
    s->n = n;
    return s;
}

static Shape *shape_copy(Shape *s)
{
    return s ? memcpy(shape_new(s->n), s, sizeof(Shape) + s->n * sizeof(Vertex)) : NULL;
}

static Shape *shape_read(char *p, int n, int withTime)
{
    Shape *s = shape_new(n);
    for (int i = 0; i < n; i++)
    {
        s->v[i].x = strtol(p, &p, 10);
        s->v[i].y = strtol(p, &p, 10);
        s->v[i].d = withTime ? strtol(p, &p, 10) : 0;
    }
    return s;
}

static Coll *coll_add(Coll *c, unsigned long long id, Shape *s, const char *name)
{
    c->e = realloc(c->e, (c->n + 1) * sizeof(Entry));
    c->e[c->n++] = (Entry){ id, s, name ? strdup(name) : NULL };
    return c;
}

static void coll_free(Coll **c)
{
    for (int i = 0; *c && i < (*c)->n; i++)
    {
        free((*c)->e[i].shape);
        free((*c)->e[i].name);
    }
    if (*c)
        free((*c)->e);
    free(*c);
    *c = NULL;
}

static void add_item(Doc *doc, char kind, const char *path, unsigned long long a, unsigned long long b, Shape *s, char *data, long len)
{
    doc->items = realloc(doc->items, (doc->ni + 1) * sizeof(Item));
    Item *it = &doc->items[doc->ni++];
    *it = (Item){ kind, "", a, b, s, data, len };
    snprintf(it->path, sizeof it->path, "%s", path);
}

static int under(const char *path, const char *dir, int recursive)
{
    size_t n = strlen(dir);
    return strncmp(path, dir, n) == 0 && (path[n] == 0 || (recursive && path[n] == '/'));
}

static void remove_items(Doc *doc, char kind, const char *path, int recursive)
{
    int kept = 0;
    for (int i = 0; i < doc->ni; i++)
    {
        Item *it = &doc->items[i];
        if ((kind == 0 || it->kind == kind) && under(it->path, path, recursive))
        {
            free(it->shape);
            free(it->data);
        }
        else
            doc->items[kept++] = *it;
    }
    doc->ni = kept;
}

static Template *add_template(Doc *doc, int nbr, int w, int h, int pattern, const char *base)
{
    Template *t = calloc(1, sizeof *t);
    *t = (Template){ doc, nbr, w, h, pattern, "" };
    if (base)
        snprintf(t->base, sizeof t->base, "%s", base);
    else
        snprintf(t->base, sizeof t->base, "pages/%d", nbr);
    doc->t = realloc(doc->t, (doc->nt + 1) * sizeof(Template *));
    return doc->t[doc->nt++] = t;
}

static Doc *doc_new(const char *path)
{
    Doc *doc = calloc(1, sizeof *doc);
    snprintf(doc->path, sizeof doc->path, "%s", path);
    strcpy(doc->version, "2.5");
    doc->start = 1;
    return doc;
}

static void doc_free(Doc *doc)
{
    for (int i = 0; i < doc->ni; i++)
    {
        free(doc->items[i].shape);
        free(doc->items[i].data);
    }
    for (int i = 0; i < doc->nt; i++)
        free(doc->t[i]);
    for (int i = 0; i < doc->nowned; i++)
        free(doc->owned[i]);
    free(doc->t);
    free(doc->items);
    free(doc->owned);
    free(doc);
}

static void *own(Doc *doc, void *p)
{
    doc->owned = realloc(doc->owned, (doc->nowned + 1) * sizeof(void *));
    return doc->owned[doc->nowned++] = p;
}

static Doc *doc_read(const char *path)
{
    FILE *f = fopen(path, "rb");
    if (!f)
        return NULL;
    Doc *doc = doc_new(path);
    char *line = NULL, s[512], s2[256];
    size_t cap = 0;
    unsigned long long a, b;
    int w, h, n, off;
    long len;
    if (getline(&line, &cap, f) < 4 || sscanf(line, "AFD %15s", doc->version) != 1)
    {
        doc_free(doc);
        doc = NULL;
        errno = EINVAL;
    }
    while (doc && getline(&line, &cap, f) > 0)
    {
        line[strcspn(line, "\r\n")] = 0;
        if (!strncmp(line, "guid ", 5))
            snprintf(doc->guid, sizeof doc->guid, "%s", line + 5);
        else if (!strncmp(line, "title ", 6))
            snprintf(doc->title, sizeof doc->title, "%s", line + 6);
        else if (!strncmp(line, "author ", 7))
            snprintf(doc->author, sizeof doc->author, "%s", line + 7);
        else if (!strncmp(line, "pattern ", 8))
            snprintf(doc->pattern, sizeof doc->pattern, "%s", line + 8);
        else if (sscanf(line, "range %lld %lld", &doc->start, &doc->stop) == 2)
            ;
        else if (sscanf(line, "page %d %d %d %255s", &w, &h, &n, s) == 4)
            add_template(doc, doc->nt, w, h, n, s);
        else if (sscanf(line, "area %511s %llu %d%n", s, &a, &n, &off) == 3)
            add_item(doc, 'a', s, a, 0, shape_read(line + off, n, 0), NULL, 0);
        else if (sscanf(line, "image %511s %255s", s, s2) == 2)
            add_item(doc, 'i', s, 0, 0, NULL, strdup(s2), strlen(s2) + 1);
        else if (sscanf(line, "stroke %llu %llu %d%n", &a, &b, &n, &off) == 3)
            add_item(doc, 's', "data", a, b, shape_read(line + off, n, 1), NULL, 0);
        else if (sscanf(line, "file %511s %ld", s, &len) == 2)
        {
            char *data = malloc(len + 1);
            add_item(doc, 'f', s, 0, 0, NULL, data, fread(data, 1, len, f));
        }
    }
    free(line);
    fclose(f);
    return doc;
}

static int doc_write(Doc *doc, const char *path)
{
    FILE *f = fopen(path, "wb");
    if (!f)
        return errno;
    fprintf(f, "AFD %s\nguid %s\ntitle %s\nauthor %s\npattern %s\nrange %lld %lld\n",
            doc->version, doc->guid, doc->title, doc->author, doc->pattern, doc->start, doc->stop);
    for (int i = 0; i < doc->nt; i++)
        fprintf(f, "page %d %d %d %s\n", doc->t[i]->w, doc->t[i]->h, doc->t[i]->pattern, doc->t[i]->base);
    for (int i = 0; i < doc->ni; i++)
    {
        Item *it = &doc->items[i];
        if (it->kind == 'i')
            fprintf(f, "image %s %s\n", it->path, it->data);
        else if (it->kind == 'f')
        {
            fprintf(f, "file %s %ld\n", it->path, it->len);
            fwrite(it->data, 1, it->len, f);
            fputc('\n', f);
        }
        else
        {
            if (it->kind == 'a')
                fprintf(f, "area %s %llu %d", it->path, it->a, it->shape->n);
            else
                fprintf(f, "stroke %llu %llu %d", it->a, it->b, it->shape->n);
            for (int j = 0; j < it->shape->n; j++)
                if (it->kind == 'a')
                    fprintf(f, " %d %d", it->shape->v[j].x, it->shape->v[j].y);
                else
                    fprintf(f, " %d %d %d", it->shape->v[j].x, it->shape->v[j].y, it->shape->v[j].d);
            fputc('\n', f);
        }
    }
    return fclose(f) ? errno : 0;
}

/* metric */
float metAU2IN(int au) { return au * 0.0375f / 25.4f; }

/* document */
Doc *docCreateNewDoc(const char *path, int docType) { return doc_new(path); }

Doc *docOpen(const char *path, int docType) { return doc_read(path); }

int docOpenVerbose(const char *path, int docType, int openMode, Doc **doc)
{
    *doc = doc_read(path);
    return *doc ? 0 : errno;
}

int docConvertToCurrentVersion(const char *source, int docType, const char *target)
{
    Doc *doc = doc_read(source);
    if (!doc)
        return errno;
    strcpy(doc->version, "2.5");
    int status = doc_write(doc, target);
    doc_free(doc);
    return status;
}

int docSave(Doc *doc) { return doc_write(doc, doc->path); }

int docClose(Doc **doc)
{
    doc_free(*doc);
    *doc = NULL;
    return 1;
}

int docAddPARange(Doc *doc, long long start, long long stop)
{
    doc->start = start;
    doc->stop = stop;
    return 1;
}

int docSetPatternFilename(Doc *doc, const char *name)
{
    snprintf(doc->pattern, sizeof doc->pattern, "%s", name);
    return 1;
}

Template *docGetReferenceToPageTemplate(Doc *doc, int page) { return page >= 0 && page < doc->nt ? doc->t[page] : NULL; }

int docAddPageTemplate(Doc *doc, int page, int width, int height, int hasPattern)
{
    add_template(doc, page, width, height, hasPattern, NULL);
    return 0;
}

PageInstance *docCreatePageInstance(Doc *doc, int page, int copy)
{
    if (page < 0 || page >= doc->nt)
        return NULL;
    PageInstance *pi = own(doc, malloc(sizeof(PageInstance)));
    *pi = (PageInstance){ doc, doc->start + (long long)copy * doc->nt + page };
    return pi;
}

Doc *docGetReferenceToInfo(Doc *doc) { return doc; }

int docGetNumberOfPageTemplates(Doc *doc) { return doc->nt; }

int docSaveStrokes(Doc *doc, long long pa, Coll *strokes, long long penId)
{
    for (int i = 0; i < strokes->n; i++)
        add_item(doc, 's', "data", pa, strokes->e[i].id, shape_copy(strokes->e[i].shape), NULL, 0);
    return 1;
}

long long docGetPAFromPageAndCopy(Doc *doc, int page, int copy) { return doc->start + (long long)copy * doc->nt + page; }

int docGetPageNumberFromPA(Doc *doc, long long pa, int *copy, int *page)
{
    if (doc->nt == 0 || pa < doc->start)
        return 0;
    *copy = (pa - doc->start) / doc->nt;
    *page = (pa - doc->start) % doc->nt;
    return 1;
}

/* FNV-1a over the title, pattern and page templates: the layout that makes the notebook */
long long docCalculateGUID(Doc *doc)
{
    char buf[600];
    unsigned long long h = 14695981039346656037ULL;
    for (int i = -1; i < doc->nt; i++)
    {
        if (i < 0)
            snprintf(buf, sizeof buf, "%s|%s", doc->title, doc->pattern);
        else
            snprintf(buf, sizeof buf, "|%d %d %d %s", doc->t[i]->w, doc->t[i]->h, doc->t[i]->pattern, doc->t[i]->base);
        for (char *p = buf; *p; p++)
            h = (h ^ (unsigned char)*p) * 1099511628211ULL;
    }
    return (long long)(h >> 1) | 1;
}

Doc *docGetReferenceToAFD(Doc *doc) { return doc; }

Doc *afdGetFileContext(Doc *doc) { return doc; }

static File *file_new(Doc *doc, const char *prefix, const char *path)
{
    File *f = calloc(1, sizeof *f);
    f->doc = doc;
    snprintf(f->path, sizeof f->path, "%s%s", prefix, path);
    return f;
}

File *affcCreateFile(Doc *doc, const char *path) { return file_new(doc, "", path); }

File *docCreateLayoutResourceFile(Doc *doc, const char *path) { return file_new(doc, "", path); }

File *docCreateUserDataFile(Doc *doc, const char *path) { return file_new(doc, "userdata/", path); }

/* document info */
static int get(const char *value, char *buf, int size)
{
    snprintf(buf, size, "%s", value);
    return 1;
}

int diGetAFDVersion(Doc *doc, char *buf, int size) { return get(doc->version, buf, size); }
int diGetGUID(Doc *doc, char *buf, int size) { return get(doc->guid, buf, size); }
int diGetTitle(Doc *doc, char *buf, int size) { return get(doc->title, buf, size); }
int diGetAuthor(Doc *doc, char *buf, int size) { return get(doc->author, buf, size); }
int diSetGUID(Doc *doc, const char *value) { return get(value, doc->guid, sizeof doc->guid); }
int diSetTitle(Doc *doc, const char *value) { return get(value, doc->title, sizeof doc->title); }
int diSetAuthor(Doc *doc, const char *value) { return get(value, doc->author, sizeof doc->author); }

/* files: a path names the records at it and under it */
void fileDestroy(File **f)
{
    free(*f);
    *f = NULL;
}

int fileCopy(File *dest, File *src)
{
    int copied = 0, n = src->doc->ni;
    char path[1024];
    for (int i = 0; i < n; i++)
    {
        Item it = src->doc->items[i];
        if (!under(it.path, src->path, 1))
            continue;
        snprintf(path, sizeof path, "%s%s", dest->path, it.path + strlen(src->path));
        char *data = it.data ? memcpy(malloc(it.len + 1), it.data, it.len) : NULL;
        add_item(dest->doc, it.kind, path, it.a, it.b, shape_copy(it.shape), data, it.len);
        copied++;
    }
    return copied ? 0 : -1;
}

int fileRemoveRecursive(File *f)
{
    remove_items(f->doc, 0, f->path, 1);
    return 0;
}

/* page templates */
int ptGetWidth(Template *t) { return t->w; }
int ptGetHeight(Template *t) { return t->h; }
int ptGetPageNbr(Template *t) { return t->nbr; }
int ptHasPattern(Template *t) { return t->pattern; }
int ptGetBasePath(Template *t, char *buf, int size) { return get(t->base, buf, size); }
int ptSetBasePath(Template *t, const char *path) { return get(path, t->base, sizeof t->base); }

static Coll *load(Template *t, char kind)
{
    Coll *c = calloc(1, sizeof *c);
    for (int i = 0; i < t->doc->ni; i++)
        if (t->doc->items[i].kind == kind && !strcmp(t->doc->items[i].path, t->base))
            coll_add(c, t->doc->items[i].a, shape_copy(t->doc->items[i].shape), t->doc->items[i].data);
    return c;
}

static int save(Template *t, char kind, Coll *c)
{
    remove_items(t->doc, kind, t->base, 0);
    for (int i = 0; i < c->n; i++)
        add_item(t->doc, kind, t->base, c->e[i].id, 0, shape_copy(c->e[i].shape),
                 c->e[i].name ? strdup(c->e[i].name) : NULL, c->e[i].name ? strlen(c->e[i].name) + 1 : 0);
    return 1;
}

Coll *ptLoadAreaCollection(Template *t) { return load(t, 'a'); }
int ptSaveAreaCollection(Template *t, Coll *c) { return save(t, 'a', c); }
Coll *ptLoadGraphicsCollection(Template *t) { return load(t, 'i'); }
int ptSaveGraphicsCollection(Template *t, Coll *c) { return save(t, 'i', c); }

/* page instances */
unsigned long long piGetPageAddress(PageInstance *pi) { return pi->pa; }

Coll *piLoadStrokes(PageInstance *pi, unsigned long long penId)
{
    Coll *c = calloc(1, sizeof *c);
    for (int i = 0; i < pi->doc->ni; i++)
        if (pi->doc->items[i].kind == 's' && pi->doc->items[i].a == (unsigned long long)pi->pa)
            coll_add(c, pi->doc->items[i].b, shape_copy(pi->doc->items[i].shape), NULL);
    return c;
}

/* area, stroke and graphics collections */
Coll *stcCreate(void) { return calloc(1, sizeof(Coll)); }
Coll *stcGetSuper(Coll *c) { return c; }
void stcDestroy(Coll **c) { coll_free(c); }
void acDestroy(Coll **c) { coll_free(c); }
void gfxcDestroy(Coll **c) { coll_free(c); }
int acGetNumberOfShapes(Coll *c) { return c->n; }

int stcAddStroke(Coll *c, Shape **shape, long long time)
{
    coll_add(c, time, *shape, NULL);
    *shape = NULL;
    return 1;
}

Iter *acIteratorCreate(Coll *c)
{
    Iter *it = calloc(1, sizeof *it);
    it->c = c;
    return it;
}

void acIteratorDestroy(Iter **it)
{
    free(*it);
    *it = NULL;
}

int acIteratorEnd(Iter *it) { return it->pos >= it->c->n; }

Entry *acIteratorGetNext(Iter *it, unsigned long long *id)
{
    if (acIteratorEnd(it))
        return NULL;
    *id = it->c->e[it->pos].id;
    return &it->c->e[it->pos++];
}

int arGetShape(Entry *area, Shape **shape)
{
    *shape = area->shape;
    return 0;
}

Iter *gfxcElementIteratorCreate(Coll *c) { return acIteratorCreate(c); }
void gfxcElementIteratorDestroy(Iter **it) { acIteratorDestroy(it); }
int gfxcIteratorEnd(Iter *it) { return acIteratorEnd(it); }

Entry *gfxcIteratorGetNextElement(Iter *it, long long *elementId)
{
    *elementId = it->pos;
    return acIteratorGetNext(it, &(unsigned long long){ 0 });
}

/* graphics elements: the stand-in keeps only bitmaps (GFX_IMAGE) */
int gfxeGetType(Entry *element) { return 2; }
int gfxeGetImageFilename(Entry *element, char *buf, int size) { return get(element->name, buf, size); }

/* shapes */
Shape *shpCreateStroke(int vertices, unsigned char vertexType) { return shape_new(vertices); }
int shpGetNbrVertices(Shape *s) { return s->n; }

void shpGetXYFD(Shape *s, int i, unsigned short *x, unsigned short *y, short *force, unsigned short *d)
{
    *x = s->v[i].x;
    *y = s->v[i].y;
    *force = 0;
    *d = s->v[i].d;
}

void shpSetXY(Shape *s, int i, unsigned short x, unsigned short y)
{
    s->v[i].x = x;
    s->v[i].y = y;
}
