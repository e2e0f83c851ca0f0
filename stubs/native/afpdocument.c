/* Stand-in for afpdocument_win32_dyn_2.5.0.0_20.dll, the notebook-document (AFD) library that com.Quabenor.Desktop.Evmetix wraps;
   it exports only the functions that the wrappers call. A document is a zip archive (entries stored or deflated,
   written stored), as the program expects of an AFD, e.g. a pen's notebook folder zipped. Its entries:
     document             text records, a line each:
       AFD 2.5            the version; then "guid 0x1f", "title Text", "author Text", "pattern main.pattern"
       range 1 9          page addresses: page p of copy c lies at 1st + c * (number of pages) + p (1st = 1 without it)
       page 4000 5000 1 pages/0   a page template (the n-th is page n-1): width, height, has a pattern, base path
       area pages/0 0 4 0 0 4000 0 4000 5000 0 5000
                          a shape of the templates at that base path: feature level, n, then n "x y"
                          (level 0 is the page's umbrella area: its bounds crop the page)
       image pages/0 bg.eps       a bitmap of the templates at that base path
     data/<copy>/<page>.stf       the strokes of a page, a line each: "stroke <time> <n>" then n "x y d"
                          (d: ms since the stroke began)
     any other entry      a resource file (user data under userdata/, e.g. userdata/lsac_data/bg.png)
   Coordinates are in AU (1 AU = 0.0375 mm, 677 to the inch). */
#include <errno.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct { unsigned short x, y, d; } Vertex;
typedef struct { int n; Vertex v[]; } Shape;
typedef struct { unsigned long long id; Shape *shape; char *name; } Entry;
typedef struct { int n; Entry *e; } Coll; /* area, stroke and graphics collections */
typedef struct { Coll *c; int pos; } Iter;
typedef struct { char kind; char path[512]; unsigned long long id; Shape *shape; char *data; long len; } Item; /* id: level or time */
typedef struct Doc Doc;
typedef struct { Doc *doc; int nbr, w, h, pattern; char base[256]; } Template;
typedef struct { Doc *doc; long long pa; int copy, page; } PageInstance;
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

static void coll_add(Coll *c, unsigned long long id, Shape *s, const char *name)
{
    c->e = realloc(c->e, (c->n + 1) * sizeof(Entry));
    c->e[c->n++] = (Entry){ id, s, name ? strdup(name) : NULL };
}

static void coll_free(Coll **c)
{
    if (!*c)
        return;
    for (int i = 0; i < (*c)->n; i++)
    {
        free((*c)->e[i].shape);
        free((*c)->e[i].name);
    }
    free((*c)->e);
    free(*c);
    *c = NULL;
}

static void add_item(Doc *doc, char kind, const char *path, unsigned long long id, Shape *s, char *data, long len)
{
    doc->items = realloc(doc->items, (doc->ni + 1) * sizeof(Item));
    Item *it = &doc->items[doc->ni++];
    *it = (Item){ kind, "", id, s, data, len };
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

/* raw deflate (RFC 1951), for deflated zip entries */
typedef struct { const unsigned char *in; long inlen, inpos; unsigned long bitbuf; int bitcnt, err; unsigned char *out; long outlen, outpos; } Inflate;
typedef struct { short count[16], symbol[320]; } Huffman;
static const short lbase[29] = { 3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15, 17, 19, 23, 27, 31, 35, 43, 51, 59, 67, 83, 99, 115, 131, 163, 195, 227, 258 };
static const short lext[29] = { 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 4, 4, 4, 4, 5, 5, 5, 5, 0 };
static const short dbase[30] = { 1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193, 257, 385, 513, 769, 1025, 1537, 2049, 3073,
                                 4097, 6145, 8193, 12289, 16385, 24577 };
static const short dext[30] = { 0, 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8, 8, 9, 9, 10, 10, 11, 11, 12, 12, 13, 13 };
static const short order[19] = { 16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15 };

static int bits(Inflate *s, int need)
{
    unsigned long val = s->bitbuf;
    while (s->bitcnt < need)
    {
        val |= (unsigned long)(s->inpos < s->inlen ? s->in[s->inpos++] : (s->err = 1, 0)) << s->bitcnt;
        s->bitcnt += 8;
    }
    s->bitbuf = val >> need;
    s->bitcnt -= need;
    return val & ((1UL << need) - 1);
}

static void huffman(Huffman *h, const short *length, int n)
{
    short offs[16] = { 0 };
    memset(h->count, 0, sizeof h->count);
    for (int i = 0; i < n; i++)
        h->count[length[i]]++;
    for (int len = 1; len < 15; len++)
        offs[len + 1] = offs[len] + h->count[len];
    for (int i = 0; i < n; i++)
        if (length[i])
            h->symbol[offs[length[i]]++] = i;
}

static int decode(Inflate *s, const Huffman *h)
{
    int code = 0, first = 0, index = 0;
    for (int len = 1; len < 16; len++)
    {
        code |= bits(s, 1);
        if (code - h->count[len] < first)
            return h->symbol[index + (code - first)];
        index += h->count[len];
        first = (first + h->count[len]) << 1;
        code <<= 1;
    }
    s->err = 1;
    return 256;
}

static void codes(Inflate *s, const Huffman *lencode, const Huffman *distcode)
{
    int sym, len, dsym;
    while (!s->err && (sym = decode(s, lencode)) != 256)
    {
        if (sym < 256)
            len = 1, dsym = -1;
        else if (sym - 257 < 29 && (len = lbase[sym - 257] + bits(s, lext[sym - 257]), dsym = decode(s, distcode)) < 30)
            dsym = dbase[dsym] + bits(s, dext[dsym]);
        else
            break;
        if (s->outpos + len > s->outlen || dsym > s->outpos)
            break;
        for (; len--; s->outpos++)
            s->out[s->outpos] = dsym < 0 ? sym : s->out[s->outpos - dsym];
    }
}

static int inflate_raw(const unsigned char *in, long inlen, unsigned char *out, long outlen)
{
    Inflate s = { in, inlen, 0, 0, 0, 0, out, outlen, 0 };
    Huffman lencode, distcode;
    short lengths[320];
    int last, type, n;
    do
    {
        last = bits(&s, 1);
        type = bits(&s, 2);
        if (type == 0)
        {
            s.bitbuf = s.bitcnt = 0;
            n = s.inpos + 4 <= inlen ? in[s.inpos] | in[s.inpos + 1] << 8 : -1;
            s.inpos += 4;
            if (n < 0 || s.inpos + n > inlen || s.outpos + n > outlen)
                return -1;
            memcpy(out + s.outpos, in + s.inpos, n);
            s.inpos += n;
            s.outpos += n;
            continue;
        }
        if (type == 1)
        {
            for (int i = 0; i < 320; i++)
                lengths[i] = i < 144 ? 8 : i < 256 ? 9 : i < 280 ? 7 : i < 288 ? 8 : 5;
            huffman(&lencode, lengths, 288);
            huffman(&distcode, lengths + 288, 30);
        }
        else if (type == 2)
        {
            int nlen = bits(&s, 5) + 257, ndist = bits(&s, 5) + 1, ncode = bits(&s, 4) + 4, sym, rep;
            memset(lengths, 0, sizeof lengths);
            for (int i = 0; i < ncode; i++)
                lengths[order[i]] = bits(&s, 3);
            huffman(&lencode, lengths, 19);
            for (int i = 0; i < nlen + ndist && !s.err;)
            {
                if ((sym = decode(&s, &lencode)) < 16)
                {
                    lengths[i++] = sym;
                    continue;
                }
                short len = sym == 16 && i > 0 ? lengths[i - 1] : 0;
                rep = sym == 16 ? 3 + bits(&s, 2) : sym == 17 ? 3 + bits(&s, 3) : 11 + bits(&s, 7);
                if ((sym == 16 && i == 0) || i + rep > nlen + ndist)
                    return -1;
                while (rep--)
                    lengths[i++] = len;
            }
            huffman(&lencode, lengths, nlen);
            huffman(&distcode, lengths + nlen, ndist);
        }
        else
            return -1;
        codes(&s, &lencode, &distcode);
    } while (!last && !s.err);
    return s.err || s.outpos != outlen ? -1 : 0;
}

/* zip archive */
typedef struct { char name[512]; unsigned crc, size, offset; } ZipEntry;

static unsigned rd(const unsigned char *p, int n)
{
    unsigned v = 0;
    while (n--)
        v = v << 8 | p[n];
    return v;
}

static void wr(FILE *f, unsigned v, int n)
{
    for (; n--; v >>= 8)
        fputc(v & 0xff, f);
}

static unsigned crc32(const unsigned char *p, size_t n)
{
    unsigned c = ~0u;
    while (n--)
    {
        c ^= *p++;
        for (int k = 0; k < 8; k++)
            c = c >> 1 ^ (0xEDB88320u & -(c & 1));
    }
    return ~c;
}

static void zip_add(FILE *f, ZipEntry **cd, int *n, const char *name, const char *data, size_t len)
{
    *cd = realloc(*cd, (*n + 1) * sizeof(ZipEntry));
    ZipEntry *e = &(*cd)[(*n)++];
    snprintf(e->name, sizeof e->name, "%s", name);
    e->crc = crc32((const unsigned char *)data, len);
    e->size = len;
    e->offset = ftell(f);
    wr(f, 0x04034b50, 4);
    wr(f, 20, 4);          /* version needed, flags */
    wr(f, 0, 2);           /* stored */
    wr(f, 0x210000, 4);    /* 1980-01-01 00:00 */
    wr(f, e->crc, 4);
    wr(f, len, 4);
    wr(f, len, 4);
    wr(f, strlen(name), 4);
    fputs(name, f);
    fwrite(data, 1, len, f);
}

static void zip_end(FILE *f, ZipEntry *cd, int n)
{
    long start = ftell(f);
    for (int i = 0; i < n; i++)
    {
        wr(f, 0x02014b50, 4);
        wr(f, 20 | 20 << 16, 4); /* version made by, needed */
        wr(f, 0, 4);             /* flags, stored */
        wr(f, 0x210000, 4);
        wr(f, cd[i].crc, 4);
        wr(f, cd[i].size, 4);
        wr(f, cd[i].size, 4);
        wr(f, strlen(cd[i].name), 4);
        wr(f, 0, 10);            /* comment, disk, attributes */
        wr(f, cd[i].offset, 4);
        fputs(cd[i].name, f);
    }
    long size = ftell(f) - start;
    wr(f, 0x06054b50, 4);
    wr(f, 0, 4);
    wr(f, n | n << 16, 4);
    wr(f, size, 4);
    wr(f, start, 4);
    wr(f, 0, 2);
}

static void read_records(Doc *doc, char *text, const char *strokePath)
{
    char *save = NULL, s[512], s2[256];
    unsigned long long a;
    int w, h, n, off;
    for (char *line = strtok_r(text, "\r\n", &save); line; line = strtok_r(NULL, "\r\n", &save))
    {
        if (sscanf(line, "AFD %15s", doc->version) == 1 || sscanf(line, "range %lld %lld", &doc->start, &doc->stop) == 2)
            ;
        else if (!strncmp(line, "guid ", 5))
            snprintf(doc->guid, sizeof doc->guid, "%s", line + 5);
        else if (!strncmp(line, "title ", 6))
            snprintf(doc->title, sizeof doc->title, "%s", line + 6);
        else if (!strncmp(line, "author ", 7))
            snprintf(doc->author, sizeof doc->author, "%s", line + 7);
        else if (!strncmp(line, "pattern ", 8))
            snprintf(doc->pattern, sizeof doc->pattern, "%s", line + 8);
        else if (sscanf(line, "page %d %d %d %255s", &w, &h, &n, s) == 4)
            add_template(doc, doc->nt, w, h, n, s);
        else if (sscanf(line, "area %511s %llu %d%n", s, &a, &n, &off) == 3)
            add_item(doc, 'a', s, a, shape_read(line + off, n, 0), NULL, 0);
        else if (sscanf(line, "image %511s %255s", s, s2) == 2)
            add_item(doc, 'i', s, 0, NULL, strdup(s2), strlen(s2) + 1);
        else if (sscanf(line, "stroke %llu %d%n", &a, &n, &off) == 2)
            add_item(doc, 's', strokePath, a, shape_read(line + off, n, 1), NULL, 0);
    }
}

static Doc *doc_read(const char *path)
{
    FILE *f = fopen(path, "rb");
    if (!f)
        return NULL;
    fseek(f, 0, SEEK_END);
    long size = ftell(f), e = size - 22, p;
    unsigned char *z = malloc(size + 1);
    rewind(f);
    size = fread(z, 1, size, f);
    fclose(f);
    while (e >= 0 && rd(z + e, 4) != 0x06054b50)
        e--;
    Doc *doc = doc_new(path);
    int found = 0, n = e < 0 ? 0 : rd(z + e + 10, 2);
    for (p = e < 0 ? 0 : rd(z + e + 16, 4); n-- > 0 && p + 46 + rd(z + p + 28, 2) <= size;
         p += 46 + rd(z + p + 28, 2) + rd(z + p + 30, 2) + rd(z + p + 32, 2))
    {
        long method = rd(z + p + 10, 2), csize = rd(z + p + 20, 4), usize = rd(z + p + 24, 4), at = rd(z + p + 42, 4);
        char name[512], *data = calloc(usize + 1, 1);
        snprintf(name, sizeof name, "%.*s", (int)rd(z + p + 28, 2), z + p + 46);
        at += at + 30 <= size ? 30 + rd(z + at + 26, 2) + rd(z + at + 28, 2) : size;
        int ok = *name && name[strlen(name) - 1] != '/' && at + csize <= size &&
                 (method == 0 ? csize == usize && memcpy(data, z + at, usize)
                              : method == 8 && !inflate_raw(z + at, csize, (unsigned char *)data, usize));
        if (ok && (!strcmp(name, "document") || under(name, "data", 1)))
        {
            found |= !strcmp(name, "document");
            read_records(doc, data, name);
        }
        else if (ok)
        {
            add_item(doc, 'f', name, 0, NULL, data, usize);
            continue;
        }
        free(data);
    }
    free(z);
    if (!found)
    {
        doc_free(doc);
        doc = NULL;
        errno = EINVAL;
    }
    return doc;
}

static void write_records(FILE *m, Doc *doc, char kind, const char *path)
{
    for (int i = 0; i < doc->ni; i++)
    {
        Item *r = &doc->items[i];
        if (r->kind != kind || (path && strcmp(r->path, path)))
            continue;
        if (kind == 'i')
            fprintf(m, "image %s %s", r->path, r->data);
        else if (kind == 'a')
            fprintf(m, "area %s %llu %d", r->path, r->id, r->shape->n);
        else
            fprintf(m, "stroke %llu %d", r->id, r->shape->n);
        for (int k = 0; r->shape && k < r->shape->n; k++)
            fprintf(m, kind == 'a' ? " %d %d" : " %d %d %d", r->shape->v[k].x, r->shape->v[k].y, r->shape->v[k].d);
        fputc('\n', m);
    }
}

static int doc_write(Doc *doc, const char *path)
{
    FILE *f = fopen(path, "wb"), *m;
    if (!f)
        return errno;
    ZipEntry *cd = NULL;
    int n = 0;
    char *buf;
    size_t len;
    m = open_memstream(&buf, &len);
    fprintf(m, "AFD %s\nguid %s\ntitle %s\nauthor %s\npattern %s\nrange %lld %lld\n",
            doc->version, doc->guid, doc->title, doc->author, doc->pattern, doc->start, doc->stop);
    for (int i = 0; i < doc->nt; i++)
        fprintf(m, "page %d %d %d %s\n", doc->t[i]->w, doc->t[i]->h, doc->t[i]->pattern, doc->t[i]->base);
    write_records(m, doc, 'a', NULL);
    write_records(m, doc, 'i', NULL);
    fclose(m);
    zip_add(f, &cd, &n, "document", buf, len);
    free(buf);
    for (int i = 0; i < doc->ni; i++)
    {
        Item *it = &doc->items[i];
        int j = 0;
        while (it->kind == 's' && j < i && !(doc->items[j].kind == 's' && !strcmp(doc->items[j].path, it->path)))
            j++;
        if (it->kind == 's' && j == i) /* the first stroke of its page writes the page's entry */
        {
            m = open_memstream(&buf, &len);
            write_records(m, doc, 's', it->path);
            fclose(m);
            zip_add(f, &cd, &n, it->path, buf, len);
            free(buf);
        }
        else if (it->kind == 'f')
            zip_add(f, &cd, &n, it->path, it->data, it->len);
    }
    zip_end(f, cd, n);
    free(cd);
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

long long docGetPAFromPageAndCopy(Doc *doc, int page, int copy) { return doc->start + (long long)copy * doc->nt + page; }

int docGetPageNumberFromPA(Doc *doc, long long pa, int *copy, int *page)
{
    if (doc->nt == 0 || pa < doc->start)
        return 0;
    *copy = (pa - doc->start) / doc->nt;
    *page = (pa - doc->start) % doc->nt;
    return 1;
}

PageInstance *docCreatePageInstance(Doc *doc, int page, int copy)
{
    if (page < 0 || page >= doc->nt)
        return NULL;
    PageInstance *pi = own(doc, malloc(sizeof(PageInstance)));
    *pi = (PageInstance){ doc, docGetPAFromPageAndCopy(doc, page, copy), copy, page };
    return pi;
}

Doc *docGetReferenceToInfo(Doc *doc) { return doc; }

int docGetNumberOfPageTemplates(Doc *doc) { return doc->nt; }

int docSaveStrokes(Doc *doc, long long pa, Coll *strokes, long long penId)
{
    int copy, page;
    char path[64];
    if (!docGetPageNumberFromPA(doc, pa, &copy, &page))
        return errno = EINVAL, 0;
    snprintf(path, sizeof path, "data/%d/%d.stf", copy, page);
    for (int i = 0; i < strokes->n; i++)
        add_item(doc, 's', path, strokes->e[i].id, shape_copy(strokes->e[i].shape), NULL, 0);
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
        add_item(dest->doc, it.kind, path, it.id, shape_copy(it.shape), data, it.len);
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
            coll_add(c, t->doc->items[i].id, shape_copy(t->doc->items[i].shape), t->doc->items[i].data);
    return c;
}

static int save(Template *t, char kind, Coll *c)
{
    remove_items(t->doc, kind, t->base, 0);
    for (int i = 0; i < c->n; i++)
        add_item(t->doc, kind, t->base, c->e[i].id, shape_copy(c->e[i].shape),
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
    char prefix[64];
    int n = snprintf(prefix, sizeof prefix, "data/%d/%d.", pi->copy, pi->page);
    for (int i = 0; i < pi->doc->ni; i++)
        if (pi->doc->items[i].kind == 's' && !strncmp(pi->doc->items[i].path, prefix, n))
            coll_add(c, pi->doc->items[i].id, shape_copy(pi->doc->items[i].shape), NULL);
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
