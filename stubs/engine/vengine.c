/* Stand-in for the native deep-learning engine that part 002 binds by name -- NOT the engine.
   A plain CPU library exporting the same C ABI, written from the managed callers: state is kept per
   workspace on disk, results are computed from the caller's images and labels with simple statistics
   (Red: how far each grid cell leaves the range of the good images, regions from the cells past half of that;
   Green: nearest class mean, its heat map the cells nearer the best tag than the runner-up; Blue: bright local
   maxima standing out of their surroundings). Blue read models, regions of interest and masks are kept as tool
   parameters and files. Exports no job reaches answer 5000, and so do the licence updates (no licence to update).
   On disk, per workspace folder: workspace_<version>.vws (text records), workspace_<version>.vws~ (autosave),
   current (version number), images/<uuid>.vimg (raw pixels); exports and runtime workspaces are VARC1 archives.
   Keys are "sample[frame]" and "sample[frame][view]" (read from the right; view -1 = the whole frame), intervals
   "[lower,upper]"; VENGINE_CONFIG="epoch_ms=N" sets the pause per training epoch. */
#define _GNU_SOURCE
#include "vengine.h"
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdarg.h>
#include <pthread.h>
#include <time.h>
#include <math.h>
#include <errno.h>
#include <ctype.h>
#include <fnmatch.h>
#include <dirent.h>
#include <unistd.h>
#include <sys/stat.h>
#include <sys/time.h>

#define API __attribute__((visibility("default")))
#define EX(n) API U raltefen_##n
#define NI(n, ...) EX(n)(__VA_ARGS__) { return fail(5000, "raltefen_" #n " is not supported by the engine stand-in"); }
typedef uint32_t U;
typedef const char* cs;
typedef struct { uint32_t w, h, c; unsigned char* d; uint32_t dep, step; } RImg;
typedef struct { int64_t n; void* d; } RBuf;
#define Z(x) ((x) ? (x) : "")
#define TRY(x) do { U r_ = (x); if (r_) return r_; } while (0)
#define PUSH(a, n) (a = realloc(a, ((n) + 1) * sizeof *(a)), memset(&(a)[n], 0, sizeof *(a)), &(a)[(n)++])
#define DEL(a, n, i) (memmove(&(a)[i], &(a)[(i) + 1], ((n) - (i) - 1) * sizeof *(a)), (n)--)
#define TF(b) ((b) ? "true" : "false")

/* ---------- errors, log, locking ---------- */
static __thread char emsg[1024], ebef[256], eaft[256], eexp[128];
static __thread U ecode;
static FILE *logf_, *dbgf_;
static int inited, epoch_ms = 30;
static pthread_mutex_t G = PTHREAD_RECURSIVE_MUTEX_INITIALIZER_NP;
static void unl(pthread_mutex_t** m) { pthread_mutex_unlock(*m); }
#define LK pthread_mutex_t* lk_ __attribute__((cleanup(unl))) = (pthread_mutex_lock(&G), &G)
static cs E(cs x);
static void logm(cs lvl, cs m) {
  FILE* f[2] = {logf_, dbgf_};
  for (int i = 0; i < 2; i++) if (f[i]) { fprintf(f[i], "%ld %s <msg level=\"%s\">%s</msg>\n", (long)time(0), lvl, lvl, E(m)); fflush(f[i]); }
}
static U fail(U code, cs f, ...) {
  va_list a; va_start(a, f); vsnprintf(emsg, sizeof emsg, f, a); va_end(a);
  ecode = code; logm("error", emsg); return code;
}

/* ---------- strings ---------- */
typedef struct { char* p; size_t n, c; } S;
static void sb(S* s, const void* d, size_t k) {
  if (s->n + k + 1 > s->c) { s->c = (s->n + k + 1) * 2; s->p = realloc(s->p, s->c); }
  memcpy(s->p + s->n, d, k); s->n += k; s->p[s->n] = 0;
}
static void sa(S* s, cs f, ...) {
  va_list a, b; va_start(a, f); va_copy(b, a);
  int k = vsnprintf(NULL, 0, f, a); va_end(a);
  if (s->n + k + 1 > s->c) { s->c = (s->n + k + 1) * 2; s->p = realloc(s->p, s->c); }
  vsnprintf(s->p + s->n, k + 1, f, b); va_end(b); s->n += k;
}
static __thread char* RNG[24]; static __thread int RNGI;
static cs ring(S* s) { RNGI = (RNGI + 1) % 24; if (!s->p) sb(s, "", 0); free(RNG[RNGI]); return RNG[RNGI] = s->p; }
static cs E(cs x) { /* XML escape */
  S s = {0};
  for (x = Z(x); *x; x++) switch (*x) {
    case '<': sa(&s, "&lt;"); break; case '>': sa(&s, "&gt;"); break; case '&': sa(&s, "&amp;"); break;
    case '"': sa(&s, "&quot;"); break; case '\'': sa(&s, "&apos;"); break; default: sb(&s, x, 1); }
  return ring(&s);
}
static cs X(cs x) { /* record field escape */
  S s = {0};
  for (x = Z(x); *x; x++) switch (*x) {
    case '\t': sa(&s, "\\t"); break; case '\n': sa(&s, "\\n"); break; case '\\': sa(&s, "\\\\"); break; default: sb(&s, x, 1); }
  return ring(&s);
}
static cs F(cs f, ...) { S s = {0}; va_list a; va_start(a, f); char* t; if (vasprintf(&t, f, a) < 0) t = strdup(""); va_end(a); sa(&s, "%s", t); free(t); return ring(&s); }
static char* sdup(cs s) { return strdup(Z(s)); }
static void setstr(char** d, cs s) { free(*d); *d = sdup(s); }
static U outs(void* b, S* s) {
  RBuf* r = b; if (!s->p) sb(s, "", 0);
  if (!r) { free(s->p); return fail(4000, "no result buffer given"); }
  r->n = (int64_t)s->n + 1; r->d = s->p; return 0;
}
static U outb(void* b, S* s) { U e = outs(b, s); if (!e) ((RBuf*)b)->n--; return e; }
static double now(void) { struct timeval t; gettimeofday(&t, 0); return t.tv_sec + t.tv_usec / 1e6; }
static cs tiso(double t) { time_t s = (time_t)t; struct tm m; localtime_r(&s, &m); char b[40]; strftime(b, sizeof b, "%Y-%m-%dT%H:%M:%S", &m); return F("%s", b); }
static cs tmod(double t) { time_t s = (time_t)t; struct tm m; localtime_r(&s, &m); char b[40]; strftime(b, sizeof b, "%Y-%b-%d %H:%M:%S", &m); return F("%s.%06d", b, (int)((t - s) * 1e6)); }
static void uuid(char* o) {
  static unsigned long long x; unsigned char b[16];
  if (!x) x = (unsigned long long)now() * 1000003ULL ^ (uintptr_t)&x ^ ((unsigned long long)getpid() << 32);
  for (int i = 0; i < 16; i++) { x ^= x << 13; x ^= x >> 7; x ^= x << 17; b[i] = (unsigned char)(x >> 24); }
  b[6] = (b[6] & 15) | 0x40; b[8] = (b[8] & 0x3f) | 0x80;
  sprintf(o, "%02x%02x%02x%02x-%02x%02x-%02x%02x-%02x%02x-%02x%02x%02x%02x%02x%02x", b[0], b[1], b[2], b[3], b[4], b[5], b[6], b[7], b[8], b[9], b[10], b[11], b[12], b[13], b[14], b[15]);
}
static char* rdfile(cs p, size_t* n) {
  FILE* f = fopen(p, "rb"); if (!f) return NULL;
  S s = {0}; char b[65536]; size_t k;
  while ((k = fread(b, 1, sizeof b, f)) > 0) sb(&s, b, k);
  fclose(f); if (!s.p) sb(&s, "", 0); *n = s.n; return s.p;
}
static int wrfile(cs p, const void* d, size_t n) {
  char t[4200]; snprintf(t, sizeof t, "%s.tmp", p);
  FILE* f = fopen(t, "wb"); if (!f) return -1;
  int ok = fwrite(d, 1, n, f) == n; ok &= fclose(f) == 0;
  return ok ? rename(t, p) : -1;
}
static void mkdirs(cs p) { char b[4200]; snprintf(b, sizeof b, "%s", p); for (char* q = b + 1; *q; q++) if (*q == '/') { *q = 0; mkdir(b, 0777); *q = '/'; } mkdir(b, 0777); }

/* ---------- key/value lists ---------- */
typedef struct { char *k, *v; } KV;
typedef struct { KV* a; int n; } KVs;
static int kfind(KVs* s, cs k) { for (int i = 0; i < s->n; i++) if (!strcmp(s->a[i].k, k)) return i; return -1; }
static cs kget(KVs* s, cs k) { int i = kfind(s, k); return i < 0 ? NULL : s->a[i].v; }
static void kset(KVs* s, cs k, cs v) { int i = kfind(s, k); if (i >= 0) { setstr(&s->a[i].v, v); return; } KV* e = PUSH(s->a, s->n); e->k = sdup(k); e->v = sdup(v); }
static void kdel(KVs* s, int i) { free(s->a[i].k); free(s->a[i].v); DEL(s->a, s->n, i); }
static void kfree(KVs* s) { while (s->n) kdel(s, s->n - 1); free(s->a); s->a = 0; }
static void kren(KVs* s, cs f, cs t) { /* rename key prefix */
  char from[2048], to[2048]; snprintf(from, sizeof from, "%s", f); snprintf(to, sizeof to, "%s", t); size_t n = strlen(from);
  for (int i = 0; i < s->n; i++) if (!strncmp(s->a[i].k, from, n)) { char* k = sdup(F("%s%s", to, s->a[i].k + n)); free(s->a[i].k); s->a[i].k = k; }
}
static void kdelpre(KVs* s, cs pre) { size_t n = strlen(pre); for (int i = s->n - 1; i >= 0; i--) if (!strncmp(s->a[i].k, pre, n)) kdel(s, i); }

/* ---------- images ---------- */
static pthread_mutex_t IMG = PTHREAD_MUTEX_INITIALIZER;
static void** ireg; static int nireg;
static unsigned char* ialloc(size_t n, int reg) {
  unsigned char* p = calloc(1, n ? n : 1);
  if (reg) { pthread_mutex_lock(&IMG); *PUSH(ireg, nireg) = p; pthread_mutex_unlock(&IMG); }
  return p;
}
static int irel(void* p) {
  int f = 0; pthread_mutex_lock(&IMG);
  for (int i = 0; i < nireg; i++) if (ireg[i] == p) { DEL(ireg, nireg, i); f = 1; break; }
  pthread_mutex_unlock(&IMG); if (f) free(p); return f;
}
static int bpp(const RImg* m) { return m->c * (m->dep ? 2 : 1); }
static int iok(const RImg* m) { return m && m->d && m->w && m->h && m->c >= 1 && m->c <= 4 && m->dep <= 1 && m->step >= m->w * bpp(m); }
static void inew(RImg* m, uint32_t w, uint32_t h, uint32_t c, uint32_t dep, int reg) { m->w = w; m->h = h; m->c = c; m->dep = dep; m->step = w * bpp(m); m->d = ialloc((size_t)m->step * h, reg); }
static void icopy(const RImg* s, RImg* d, int reg) { inew(d, s->w, s->h, s->c, s->dep, reg); for (uint32_t y = 0; y < s->h; y++) memcpy(d->d + (size_t)y * d->step, s->d + (size_t)y * s->step, d->step); }
static void iresize(const RImg* s, RImg* d, uint32_t w, uint32_t h, int reg) { /* nearest neighbour */
  inew(d, w, h, s->c, s->dep, reg); int b = bpp(s);
  for (uint32_t y = 0; y < h; y++) for (uint32_t x = 0; x < w; x++) memcpy(d->d + (size_t)y * d->step + (size_t)x * b, s->d + (size_t)(y * s->h / h) * s->step + (size_t)(x * s->w / w) * b, b);
}
static void iscale(const RImg* s, RImg* d, int width, int reg) { /* to a given width keeping the aspect (0 = keep) */
  uint32_t h = width > 0 ? (uint32_t)((double)s->h * width / s->w) : s->h;
  if (width <= 0 || (uint32_t)width == s->w) icopy(s, d, reg); else iresize(s, d, width, h ? h : 1, reg);
}
static double chv(const RImg* m, int x, int y, int c) { unsigned char* p = m->d + (size_t)y * m->step + (size_t)x * bpp(m); return m->dep ? ((uint16_t*)p)[c] / 65535.0 : p[c] / 255.0; }
static double gpx(const RImg* m, int x, int y) { int n = m->c >= 3 ? 3 : 1; double s = 0; for (int c = 0; c < n; c++) s += chv(m, x, y, c); return s / n; }
static void grid(const RImg* m, int gw, int gh, float* o) { /* box-averaged grey grid */
  for (int gy = 0; gy < gh; gy++) for (int gx = 0; gx < gw; gx++) {
    int x0 = gx * m->w / gw, x1 = (gx + 1) * m->w / gw, y0 = gy * m->h / gh, y1 = (gy + 1) * m->h / gh;
    if (x1 <= x0) x1 = x0 + 1; if (y1 <= y0) y1 = y0 + 1;
    int sx = (x1 - x0 + 7) / 8, sy = (y1 - y0 + 7) / 8; double s = 0; int n = 0;
    for (int y = y0; y < y1; y += sy) for (int x = x0; x < x1; x += sx) { s += gpx(m, x, y); n++; }
    o[gy * gw + gx] = (float)(s / n);
  }
}
static uint32_t rd32(const unsigned char* p) { return p[0] | p[1] << 8 | p[2] << 16 | (uint32_t)p[3] << 24; }
static void w32(S* s, uint32_t v) { unsigned char b[4] = {v, v >> 8, v >> 16, v >> 24}; sb(s, b, 4); }
static void wb32(S* s, uint32_t v) { unsigned char b[4] = {v >> 24, v >> 16, v >> 8, v}; sb(s, b, 4); }
typedef struct { const unsigned char* p; size_t n, i; uint32_t bb; int bc; } Bits;
typedef struct { uint16_t cnt[16], sym[320]; } Huff;
static int gbit(Bits* b, int n) { int v = 0; for (int k = 0; k < n; k++) { if (!b->bc) { b->bb = b->i < b->n ? b->p[b->i] : 0; b->i++; b->bc = 8; } v |= (b->bb & 1) << k; b->bb >>= 1; b->bc--; } return v; }
static void hbuild(Huff* h, const uint8_t* len, int n) {
  uint16_t off[16] = {0}; memset(h->cnt, 0, sizeof h->cnt); for (int i = 0; i < n; i++) h->cnt[len[i]]++;
  h->cnt[0] = 0; for (int i = 1; i < 15; i++) off[i + 1] = off[i] + h->cnt[i];
  for (int i = 0; i < n; i++) if (len[i]) h->sym[off[len[i]]++] = i;
}
static int hdec(Bits* b, Huff* h) { int code = 0, first = 0, idx = 0; for (int l = 1; l < 16; l++) { code |= gbit(b, 1); int c = h->cnt[l]; if (code - c < first) return h->sym[idx + code - first]; idx += c; first = (first + c) << 1; code <<= 1; } return -1; }
static int inflate_(const unsigned char* in, size_t n, S* o) { /* RFC 1951 */
  static const uint16_t lb[29] = {3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15, 17, 19, 23, 27, 31, 35, 43, 51, 59, 67, 83, 99, 115, 131, 163, 195, 227, 258},
    db[30] = {1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193, 257, 385, 513, 769, 1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577};
  static const uint8_t le[29] = {0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 4, 4, 4, 4, 5, 5, 5, 5, 0}, de[30] = {0, 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8, 8, 9, 9, 10, 10, 11, 11, 12, 12, 13, 13},
    ord[19] = {16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15};
  Bits b = {in, n, 0, 0, 0}; int last;
  do {
    last = gbit(&b, 1); int type = gbit(&b, 2); Huff L, D; uint8_t ln[320] = {0};
    if (b.i > n + 4) return -1;
    if (type == 0) { b.bc = 0; if (b.i + 4 > n) return -1; size_t k = in[b.i] | in[b.i + 1] << 8; b.i += 4; if (b.i + k > n) return -1; sb(o, in + b.i, k); b.i += k; continue; }
    if (type == 1) { for (int i = 0; i < 288; i++) ln[i] = i < 144 ? 8 : i < 256 ? 9 : i < 280 ? 7 : 8; hbuild(&L, ln, 288); for (int i = 0; i < 30; i++) ln[i] = 5; hbuild(&D, ln, 30); }
    else if (type == 2) {
      int hl = gbit(&b, 5) + 257, hd = gbit(&b, 5) + 1, hc = gbit(&b, 4) + 4; uint8_t cl[19] = {0}; Huff C;
      for (int i = 0; i < hc; i++) cl[ord[i]] = gbit(&b, 3);
      hbuild(&C, cl, 19);
      for (int i = 0; i < hl + hd;) {
        int sy = hdec(&b, &C), r, v = 0; if (sy < 0 || b.i > n + 4) return -1;
        if (sy < 16) { ln[i++] = sy; continue; }
        if (sy == 16) { if (!i) return -1; v = ln[i - 1]; r = 3 + gbit(&b, 2); } else r = sy == 17 ? 3 + gbit(&b, 3) : 11 + gbit(&b, 7);
        while (r-- && i < hl + hd) ln[i++] = v;
      }
      hbuild(&L, ln, hl); hbuild(&D, ln + hl, hd);
    } else return -1;
    for (;;) {
      int sy = hdec(&b, &L); if (sy < 0 || b.i > n + 4) return -1;
      if (sy < 256) { unsigned char c = sy; sb(o, &c, 1); continue; }
      if (sy == 256) break;
      if ((sy -= 257) >= 29) return -1;
      int len = lb[sy] + gbit(&b, le[sy]), ds = hdec(&b, &D); if (ds < 0 || ds >= 30) return -1;
      size_t dist = db[ds] + gbit(&b, de[ds]); if (dist > o->n) return -1;
      for (int k = 0; k < len; k++) { unsigned char c = o->p[o->n - dist]; sb(o, &c, 1); }
    }
  } while (!last);
  return 0;
}
static uint32_t be32(const unsigned char* p) { return (uint32_t)p[0] << 24 | p[1] << 16 | p[2] << 8 | p[3]; }
static U pngdec(const unsigned char* b, size_t n, RImg* o, int reg) {
  size_t i = 8; uint32_t w = 0, h = 0; int bd = 0, ct = 0, il = 0; S z = {0}, r = {0}; const unsigned char* pal = 0;
  while (i + 12 <= n) {
    uint32_t k = be32(b + i); const unsigned char *ty = b + i + 4, *d = b + i + 8; if (i + 12 + k > n) break;
    if (!memcmp(ty, "IHDR", 4)) { w = be32(d); h = be32(d + 4); bd = d[8]; ct = d[9]; il = d[12]; }
    else if (!memcmp(ty, "PLTE", 4)) pal = d; else if (!memcmp(ty, "IDAT", 4)) sb(&z, d, k);
    i += 12 + k;
  }
  int nc = ct == 0 ? 1 : ct == 2 ? 3 : ct == 3 ? 1 : ct == 4 ? 2 : 4, es = bd / 8, bp = nc * es; size_t st = (size_t)w * bp;
  if (il || (bd != 8 && bd != 16) || (ct == 3 && (!pal || bd != 8)) || !w || !h) { free(z.p); return fail(4000, "unsupported PNG (interlaced, palette or bit depth)"); }
  if (z.n < 2 || inflate_((unsigned char*)z.p + 2, z.n - 2, &r) || r.n < h * (st + 1)) { free(z.p); free(r.p); return fail(4000, "corrupt PNG data"); }
  unsigned char* u = (unsigned char*)r.p;
  for (uint32_t y = 0; y < h; y++) {
    unsigned char *row = u + y * (st + 1), f = row[0], *c = row + 1, *p = y ? u + (y - 1) * (st + 1) + 1 : 0;
    for (size_t x = 0; x < st; x++) {
      int a = x >= (size_t)bp ? c[x - bp] : 0, q = p ? p[x] : 0, d = p && x >= (size_t)bp ? p[x - bp] : 0, pa = abs(q - d), pb = abs(a - d), pc = abs(a + q - 2 * d);
      c[x] += f == 1 ? a : f == 2 ? q : f == 3 ? (a + q) / 2 : f == 4 ? (pa <= pb && pa <= pc ? a : pb <= pc ? q : d) : 0;
    }
  }
  inew(o, w, h, ct == 3 ? 3 : nc, bd == 16, reg);
  for (uint32_t y = 0; y < h; y++) for (uint32_t x = 0; x < w; x++) {
    unsigned char *s = u + y * (st + 1) + 1 + (size_t)x * bp, *d = o->d + (size_t)y * o->step + (size_t)x * bpp(o);
    if (ct == 3) { for (int k = 0; k < 3; k++) d[k] = pal[3 * s[0] + 2 - k]; continue; }
    for (int k = 0; k < nc; k++) { int sk = nc >= 3 && k < 3 ? 2 - k : k; if (es == 2) { d[2 * k] = s[2 * sk + 1]; d[2 * k + 1] = s[2 * sk]; } else d[k] = s[sk]; }
  }
  free(z.p); free(r.p); return 0;
}
static U idec(const unsigned char* b, size_t n, RImg* o, int reg) {
  if (n > 20 && !memcmp(b, "VIMG", 4)) { /* own raw format */
    uint32_t w = rd32(b + 4), h = rd32(b + 8), c = rd32(b + 12), d = rd32(b + 16);
    if (!w || !h || c < 1 || c > 4 || d > 1 || n < 20 + (size_t)w * h * c * (d + 1)) return fail(4000, "bad or truncated raw image data");
    inew(o, w, h, c, d, reg);
    memcpy(o->d, b + 20, (size_t)o->step * o->h); return 0;
  }
  if (n > 54 && b[0] == 'B' && b[1] == 'M') {
    uint32_t off = rd32(b + 10), hs = rd32(b + 14), bits = b[28] | b[29] << 8, comp = rd32(b + 30);
    int32_t w = (int32_t)rd32(b + 18), h = (int32_t)rd32(b + 22); int td = h < 0; if (td) h = -h;
    if (w <= 0 || !h || (bits != 8 && bits != 24 && bits != 32) || (comp != 0 && comp != 3)) return fail(4000, "unsupported BMP variant");
    const unsigned char* pal = b + 14 + hs; int gray = 1;
    if (bits == 8) for (int i = 0; i < 256 && pal + 4 * i + 2 < b + off; i++) if (pal[4 * i] != pal[4 * i + 1] || pal[4 * i] != pal[4 * i + 2]) gray = 0;
    inew(o, w, h, bits == 32 ? 4 : bits == 24 || !gray ? 3 : 1, 0, reg);
    size_t rs = ((size_t)w * bits / 8 + 3) & ~3u;
    if (off + rs * h > n) return fail(4000, "truncated BMP data");
    for (int y = 0; y < h; y++) {
      const unsigned char* r = b + off + rs * (td ? y : h - 1 - y); unsigned char* d = o->d + (size_t)y * o->step;
      if (bits == 8 && gray) for (int x = 0; x < w; x++) d[x] = pal[4 * r[x]];
      else if (bits == 8) for (int x = 0; x < w; x++) memcpy(d + 3 * x, pal + 4 * r[x], 3);
      else memcpy(d, r, o->step);
    }
    return 0;
  }
  if (n > 8 && b[0] == 'P' && (b[1] == '5' || b[1] == '6')) {
    long v[3]; size_t i = 2;
    for (int k = 0; k < 3; k++) {
      while (i < n && (isspace(b[i]) || b[i] == '#')) { if (b[i] == '#') while (i < n && b[i] != '\n') i++; else i++; }
      v[k] = 0; while (i < n && isdigit(b[i])) v[k] = v[k] * 10 + b[i++] - '0';
    }
    i++; if (v[0] <= 0 || v[1] <= 0 || v[2] <= 0) return fail(4000, "bad PNM header");
    inew(o, v[0], v[1], b[1] == '6' ? 3 : 1, v[2] > 255, reg);
    if (i + (size_t)o->step * o->h > n) return fail(4000, "truncated PNM data");
    for (size_t k = 0; k < (size_t)o->w * o->h * o->c; k++) { /* RGB -> BGR, big endian -> host */
      size_t px = k / o->c, c = k % o->c, dc = o->c == 3 ? 2 - c : c;
      if (o->dep) ((uint16_t*)o->d)[px * o->c + dc] = b[i + 2 * k] << 8 | b[i + 2 * k + 1]; else o->d[px * o->c + dc] = b[i + k];
    }
    return 0;
  }
  if (n > 8 && !memcmp(b, "\x89PNG\r\n\x1a\n", 8)) return pngdec(b, n, o, reg);
  return fail(4000, "unknown or unsupported image format");
}
static uint32_t crc(uint32_t c, const unsigned char* p, size_t n) {
  static uint32_t t[256];
  if (!t[1]) for (uint32_t i = 0; i < 256; i++) { uint32_t k = i; for (int j = 0; j < 8; j++) k = k & 1 ? 0xEDB88320u ^ (k >> 1) : k >> 1; t[i] = k; }
  c = ~c; while (n--) c = t[(c ^ *p++) & 255] ^ (c >> 8); return ~c;
}
static void pchunk(S* o, cs ty, S* d) { wb32(o, d->n); size_t at = o->n; sb(o, ty, 4); if (d->n) sb(o, d->p, d->n); wb32(o, crc(0, (unsigned char*)o->p + at, d->n + 4)); }
static U ienc(const RImg* m, int fmt, S* o) { /* 1 PNG (stored deflate), 2 BMP, 5/6 raw */
  if (!iok(m)) return fail(4000, "invalid image");
  if (fmt == 5 || fmt == 6) { sb(o, "VIMG", 4); w32(o, m->w); w32(o, m->h); w32(o, m->c); w32(o, m->dep); for (uint32_t y = 0; y < m->h; y++) sb(o, m->d + (size_t)y * m->step, m->w * bpp(m)); return 0; }
  if (fmt == 2) {
    int bits = m->c == 1 ? 8 : m->c == 4 ? 32 : 24, pb = bits / 8; size_t rs = ((size_t)m->w * pb + 3) & ~3u, off = 54 + (bits == 8 ? 1024 : 0);
    sb(o, "BM", 2); w32(o, off + rs * m->h); w32(o, 0); w32(o, off); w32(o, 40); w32(o, m->w); w32(o, m->h);
    w32(o, 1 | bits << 16); w32(o, 0); w32(o, rs * m->h); w32(o, 2835); w32(o, 2835); w32(o, bits == 8 ? 256 : 0); w32(o, 0);
    if (bits == 8) for (int i = 0; i < 256; i++) w32(o, i | i << 8 | i << 16);
    unsigned char* r = calloc(1, rs);
    for (int y = m->h - 1; y >= 0; y--) {
      for (uint32_t x = 0; x < m->w; x++) for (int c = 0; c < pb; c++) r[x * pb + c] = (unsigned char)(255 * chv(m, x, y, m->c == 2 ? 0 : c < (int)m->c ? c : 0) + .5);
      sb(o, r, rs);
    }
    free(r); return 0;
  }
  if (fmt != 1) return fail(4000, "image format %d is not supported by the engine stand-in (PNG, BMP, raw)", fmt);
  int ct = m->c == 1 ? 0 : m->c == 2 ? 4 : m->c == 3 ? 2 : 6, es = m->dep ? 2 : 1;
  S d = {0}, z = {0}; sb(o, "\x89PNG\r\n\x1a\n", 8);
  wb32(&d, m->w); wb32(&d, m->h); unsigned char h5[5] = {m->dep ? 16 : 8, ct, 0, 0, 0}; sb(&d, h5, 5); pchunk(o, "IHDR", &d); d.n = 0;
  for (uint32_t y = 0; y < m->h; y++) {
    sb(&d, "", 1);
    for (uint32_t x = 0; x < m->w; x++) for (uint32_t c = 0; c < m->c; c++) {
      uint32_t sc = m->c >= 3 && c < 3 ? 2 - c : c; unsigned char* p = m->d + (size_t)y * m->step + ((size_t)x * m->c + sc) * es;
      unsigned char v[2] = {es == 2 ? p[1] : p[0], p[0]}; sb(&d, v, es);
    }
  }
  uint32_t a = 1, b2 = 0; for (size_t i = 0; i < d.n; i++) { a = (a + (unsigned char)d.p[i]) % 65521; b2 = (b2 + a) % 65521; }
  sb(&z, "\x78\x01", 2);
  for (size_t i = 0; i < d.n; i += 65535) {
    size_t k = d.n - i > 65535 ? 65535 : d.n - i; unsigned char hd[5] = {i + k >= d.n, k, k >> 8, ~k, (~k) >> 8};
    sb(&z, hd, 5); sb(&z, d.p + i, k);
  }
  wb32(&z, b2 << 16 | a); pchunk(o, "IDAT", &z); z.n = 0; pchunk(o, "IEND", &z); free(d.p); free(z.p); return 0;
}

/* ---------- object model ---------- */
typedef struct { char* cls; int inner, n; double* p; } Poly;
typedef struct { char id[64]; double x, y, a, w, h; } Feat;
typedef struct { double x0, y0, x1, y1, area, score, cx, cy; } Rg;
typedef struct { int ok, nrg, ntg, nft, hw, hh; double score, thr, th2, unc, dur; Rg* rg; int* ti; double* ts; Feat* ft; unsigned char* heat; } Res;
typedef struct { char* img; int lab, train, valid, manual, bm, proc, rcv, sref, lc, unk, enc; double lq; char *grp, *memo, *pri, mask[48]; /* lc, lq: label checked, its quality; enc, pri: assisted labelling */ Poly* rg; int nrg; char** tg; int ntg; Feat* ft; int nft; Res rc; } View;
typedef struct { char* key; uint32_t w, h; double m[6]; } RV; /* a view the caller gave an external region of interest */
typedef struct { int idx; double el, minl, curl, mine, cure; } LG;
struct Stream;
typedef struct Tool {
  char *name, *parent, *type, cat, uuid[40]; struct Stream* st; View* v; int nv; float* m; int nm; char** cls; int ncls; KVs col;
  int trained, needs, legacy, busy, canceled, stop, ep, nep, minep, nlg, waiters; char err[512]; double t0, curl, minl; LG* lg; pthread_cond_t cv;
  RV* rv; int nrv, roip; KVs roic; RImg mask; char mfile[48]; /* external views, region of interest before a preview, its mask */
  LG* lgb; int nlgb; /* the loss graph before the last training */
} Tool;
typedef struct { char *name, file[48]; uint32_t w, h, c, dep; double added; char *sets, *pset; RImg px; } Img; /* pset: its product set */
typedef struct { char* name; RImg* im; int nim; char* xml; KVs done; } Samp; /* done: tools it was processed with */
typedef struct WS WS;
typedef struct Stream { char *name, uuid[40], *rx; int fw, nim, nt, nsm; WS* ws; Img* im; Tool** t; Samp* sm; KVs tit, setc, psc; } Stream;
struct WS { char *name, *path, uuid[40]; int rt, mod, modas, ver, ns; double lastmod; KVs p; Stream** s; };
static WS** WL[2]; static int NW[2];

static WS* fws(int rt, cs n) { for (int i = 0; i < NW[rt]; i++) if (!strcmp(WL[rt][i]->name, Z(n))) return WL[rt][i]; return 0; }
static Stream* fst(WS* w, cs n) { for (int i = 0; i < w->ns; i++) if (!strcmp(w->s[i]->name, Z(n))) return w->s[i]; return 0; }
static Tool* fto(Stream* s, cs n) { for (int i = 0; i < s->nt; i++) if (!strcmp(s->t[i]->name, Z(n))) return s->t[i]; return 0; }
static int fimi(Stream* s, cs n) { for (int i = 0; i < s->nim; i++) if (!strcmp(s->im[i].name, n)) return i; return -1; }
static Samp* fsm(Stream* s, cs n) { for (int i = 0; i < s->nsm; i++) if (!strcmp(s->sm[i].name, Z(n))) return &s->sm[i]; return 0; }
typedef struct { char b[3][1024]; int fr[3], vw[3], n; } Key;
static int tkix(char* b, int* v) { /* strips a trailing "[n]" into v */
  size_t l = strlen(b); char *o = strrchr(b, '['), *e; if (!o || l < 3 || b[l - 1] != ']') return 0;
  long x = strtol(o + 1, &e, 10); if (e == o + 1 || e != b + l - 1) return 0;
  *v = (int)x; *o = 0; return 1;
}
static void pkey(cs k, Key* o) { /* "sample[frame][view]", "sample[frame]" or a bare name; most indices first */
  char b[1024]; int ix[2]; snprintf(b, sizeof b, "%s", Z(k)); o->n = 0;
  int n = tkix(b, &ix[0]); n += n && tkix(b, &ix[1]);
  for (int i = n; i >= 0; i--) { /* i indices taken from the right */
    char c[1024]; snprintf(c, sizeof c, "%s", Z(k)); int d;
    for (int j = 0; j < i; j++) tkix(c, &d);
    strcpy(o->b[o->n], c); o->fr[o->n] = i == 2 ? ix[1] : i == 1 ? ix[0] : 0; o->vw[o->n++] = i == 2 ? ix[0] : -1;
  }
}
static Img* fkey(Stream* s, cs k) { Key K; pkey(k, &K); for (int i = 0; i < K.n; i++) { int j = fimi(s, K.b[i]); if (j >= 0 && !K.fr[i] && K.vw[i] <= 0) return &s->im[j]; } return 0; }
static Samp* fskey(Stream* s, cs k, int* fr) { Key K; pkey(k, &K); for (int i = 0; i < K.n; i++) { Samp* m = fsm(s, K.b[i]); if (m && K.vw[i] <= 0) { *fr = K.fr[i]; return m; } } return 0; }
static View* fvw(Tool* t, cs img, int mk) {
  for (int i = 0; i < t->nv; i++) if (!strcmp(t->v[i].img, img)) return &t->v[i];
  if (!mk) return 0;
  View* v = PUSH(t->v, t->nv); v->img = sdup(img); v->grp = sdup(""); v->memo = sdup(""); return v;
}
static void rfree(Res* r) { free(r->rg); free(r->ti); free(r->ts); free(r->ft); free(r->heat); memset(r, 0, sizeof *r); }
static void inval(Tool* t) { for (int i = 0; i < t->nv; i++) { rfree(&t->v[i].rc); t->v[i].rcv = 0; } }
static void vclear(View* v) { /* drop labels */
  for (int i = 0; i < v->nrg; i++) { free(v->rg[i].cls); free(v->rg[i].p); }
  for (int i = 0; i < v->ntg; i++) free(v->tg[i]);
  free(v->rg); free(v->tg); free(v->ft); v->rg = 0; v->tg = 0; v->ft = 0; v->nrg = v->ntg = v->nft = 0; v->lab = 0;
}
static void vfree(View* v) { vclear(v); rfree(&v->rc); free(v->img); free(v->grp); free(v->memo); free(v->pri); }
static void tfree(Tool* t) {
  for (int i = 0; i < t->nv; i++) vfree(&t->v[i]);
  for (int i = 0; i < t->ncls; i++) free(t->cls[i]);
  free(t->v); free(t->m); free(t->cls); free(t->lg); kfree(&t->col); free(t->name); free(t->parent); free(t->type);
  for (int i = 0; i < t->nrv; i++) free(t->rv[i].key);
  free(t->rv); kfree(&t->roic); free(t->mask.d); free(t->lgb); pthread_cond_destroy(&t->cv); free(t);
}
static void smfree(Samp* m) { for (int i = 0; i < m->nim; i++) free(m->im[i].d); free(m->im); free(m->name); free(m->xml); kfree(&m->done); }
static void tstop(Tool* t) { t->stop = 1; while (t->busy || t->waiters) pthread_cond_wait(&t->cv, &G); } /* then nobody waits on t */
static void sfree(Stream* s) {
  for (int i = 0; i < s->nt; i++) tstop(s->t[i]);
  for (int i = 0; i < s->nt; i++) tfree(s->t[i]);
  for (int i = 0; i < s->nim; i++) { free(s->im[i].name); free(s->im[i].sets); free(s->im[i].pset); free(s->im[i].px.d); }
  for (int i = 0; i < s->nsm; i++) smfree(&s->sm[i]);
  free(s->t); free(s->im); free(s->sm); kfree(&s->tit); kfree(&s->setc); kfree(&s->psc); free(s->name); free(s->rx); free(s);
}
static void wfree(WS* w) { for (int i = 0; i < w->ns; i++) sfree(w->s[i]); free(w->s); kfree(&w->p); free(w->name); free(w->path); free(w); }
static void wdrop(WS* w) { for (int i = 0; i < NW[w->rt]; i++) if (WL[w->rt][i] == w) { DEL(WL[w->rt], NW[w->rt], i); break; } wfree(w); }

/* ---------- parameters (stored per workspace, keys relative to workspaces/<ws>/) ---------- */
static cs TDEF = /* category (* all, r red, g green, b blue, G legacy green) directory|key=value;... */
  "*training_parameters/|count_epochs=20;minimum_epochs=1;patience=0;validation_set_ratio=0;update_available=false;"
  "training_mode=accurate;product_knowledge=false;input_data_type=single;product_set=;network_capacity=small;network_type=standard;"
  "heat_map_on=true;incremental=false;accelerated_training=false;adaptive_downsampling=0;resize_mode=none;resize_size=0x0;"
  "patch_size=64;stride_ratio=1;sample_selection=all;max_buffer_size=0x0;class_weights={\"map\":{}};"
  "available_network_models=small,normal,large,extra_large;pretrained_model_name=;outlier_check_on=false;outlier_check_strategy=maximize;use_blur=false;"
  "use_brightness=false;use_colorwise=false;use_contrast=false;use_distortion=false;use_gradation=false;use_h_flip=false;"
  "use_noise=false;use_rotation=false;use_rotation_90=false;use_sharpen=false;use_v_flip=false;use_zoom_in=false\n"
  "*runtime_parameters/|heat_map_on=true;batch_size=1;max_batch_size=1;process_with_trt=false;trt_mode=none;"
  "adaptive_downsampling=0;max_downsampling_size=0;product_knowledge=false;input_data_type=single;sample_selection=all;"
  "optimized_width=0;optimized_height=0;optimized_batch=0\n*processing/|sampling_density=1;low_precision=false;target_compatibility=<compatibility><target id=\"PC\" compatible=\"true\"/></compatibility>\n"
  "*sampling/|feature_size=16x16;color_channels=3;channel_format=;inverted=false;feature_detail=1;border_type=black;masking_mode=transparent\n"
  "*training/|train_selection=1;keep_train_selection=false;rotation=;scale=1;aspect_ratio=1;shear=0;flip=none;luminance=0;contrast=0;invert_contrast=false;"
  "low_precision=false;network_model=standard;available_network_models=standard\nbblue/|legacy_mode=false;oriented_features=false;scaled_features=false;aspected_features=false\n*roi/|update_available=false;"
  "scale=1x1;manual/mode=internal;manual/size=100x100;manual/offset=0,0;manual/angle=0;manual/units=percent;manual/splitting_grid=1x1;"
  "blue/target_mode=features;blue/feature_filter=;blue/match_filter=;blue/match_items=;blue/match_items_mode=any;blue/centered=true;blue/units=pixel;"
  "blue/offset=0,0;blue/size=0x0;blue/angle=0;blue/scaled=false;blue/scale=1;red/extract_regions=false;red/region_filter=;red/units=pixel;red/border=0,0;"
  "red/mask_regions=false;red/fail_on_filter=false;red/fail_filter=;red/recycle_mask=false;red/invert_mask=false;red/grow_shrink_mask=0;green/filter=\n"
  "*database_parameters/|labeled_tags={\"list\":[]}\nrdatabase_parameters/|exclusive=false\ngdatabase_parameters/|exclusive=true\n"
  "bdatabase_parameters/|exclusive=false\nrpost_processing/red/|threshold=[0.1,0.1];auto_threshold_on=true;auto_threshold_mode=views;"
  "simple_regions=false;region_smoothing=0;region_filter=;region_colors={\"map\":{}};region_thresholds={\"map\":{}}\n"
  "rprocessing/red/|use_baseline=false;sampling_iterations=1\nrtraining/|mode=supervised\nrtraining/red/|capacity=1;training_passes=1\n"
  "rsampling/red/|centered=false\nGpost_processing/green/|tag_colors=\ngpost_processing/green/|threshold=0.5;tag_thresholds={\"map\":{}};tag_colors={\"map\":{}};"
  "tag_uncertainties={\"map\":{}}\ngprocessing/green/|tag_colors={\"map\":{}}\nbprocessing/blue/|threshold=0.5;size_range=[0.5,2];"
  "angle_range=[-180,180];aspect_ratio_range=[1,1];precision=0.5\nbpost_processing/blue/|feature_filter=\n"
  "bpost_processing/display/blue/|show_feature_chiclets=true;show_rectangular_features=false\n";
static cs TP(Tool* t) { return F("streams/%s/tools/%s/", t->st->name, t->name); }
static cs tpar(Tool* t, cs k) { return kget(&t->st->ws->p, F("%s%s", TP(t), k)); }
static double tnum(Tool* t, cs k, double d) { cs v = tpar(t, k); return v && *v ? atof(v) : d; }
static void tdefaults(Tool* t) {
  for (cs l = TDEF; *l;) {
    char c = *l++; size_t dl = strcspn(l, "|"); cs dir = l; l += dl + 1;
    while (*l && *l != '\n') {
      size_t n = strcspn(l, ";\n"); cs eq = memchr(l, '=', n);
      cs k = F("%s%.*s%.*s", TP(t), (int)dl, dir, (int)(eq - l), l);
      if ((c == '*' || c == t->cat || (c == 'G' && !strcasecmp(t->type, "green_legacy"))) && !kget(&t->st->ws->p, k)) kset(&t->st->ws->p, k, F("%.*s", (int)(n - (eq - l) - 1), eq + 1));
      l += n + (l[n] == ';');
    }
    if (*l) l++;
  }
}
static void trefresh(Tool* t) { /* computed parameters: tags in use, a Green threshold for each */
  S s = {0}; sa(&s, "{\"list\":[");
  int k = 0; char** seen = 0; int ns = 0;
  for (int i = 0; i < t->nv; i++) for (int j = 0; j < t->v[i].ntg; j++) {
    int f = 0; for (int q = 0; q < ns; q++) f |= !strcmp(seen[q], t->v[i].tg[j]);
    if (!f) { *PUSH(seen, ns) = t->v[i].tg[j]; sa(&s, "%s\"%s\"", k++ ? "," : "", t->v[i].tg[j]); }
  }
  sa(&s, "]}"); kset(&t->st->ws->p, F("%sdatabase_parameters/labeled_tags", TP(t)), s.p); free(s.p);
  cs m = Z(tpar(t, "post_processing/green/tag_thresholds")); int ml = strlen(m), nb = 0; S j = {0}; /* {"map":{...}}, as 006 writes it { "map": { ... } }, or { } for none */
  while (ml && (m[ml - 1] == ' ' || (m[ml - 1] == '}' && nb < 2))) nb += m[--ml] == '}';
  if (t->cat == 'g' && (nb == 2 || (nb == 1 && !strstr(m, "\"map\"")))) {
    sb(&j, m, ml); if (nb == 1) sa(&j, "\"map\":{"); for (int q = 0; q < ns; q++) if (!strstr(m, F("\"%s\":", seen[q]))) sa(&j, "%s\"%s\":%g", j.p[j.n - 1] == '{' ? "" : ",", seen[q], tnum(t, "post_processing/green/threshold", .5));
    sa(&j, "}}"); kset(&t->st->ws->p, F("%spost_processing/green/tag_thresholds", TP(t)), j.p); free(j.p);
  }
  free(seen);
}
static cs pnorm(cs rel) { /* aliases onto the stored keys: tools/T/tool/x (legacy and blue) = tools/T/x (standard), training/count_epochs (legacy) = training_parameters/count_epochs */
  char b[2048]; snprintf(b, sizeof b, "%s", Z(rel)); char* sg[64]; int n = 0;
  for (char* p = strtok(b, "/"); p && n < 64; p = strtok(0, "/")) sg[n++] = p;
  S o = {0};
  for (int i = 0; i < n; i++) {
    if ((i == 0 && !strcmp(sg[i], "parameters")) || (i == 2 && !strcmp(sg[0], "streams") && !strcmp(sg[i], "parameters")) ||
        (i == 4 && !strcmp(sg[0], "streams") && !strcmp(sg[2], "tools") && !strcmp(sg[4], "tool"))) continue;
    sa(&o, "%s%s", o.n ? "/" : "", !strcmp(sg[i], "post_process_parameters") ? "post_processing" : !strcmp(sg[i], "training") && i + 2 == n && !strcmp(sg[i + 1], "count_epochs") ? "training_parameters" : sg[i]);
  }
  return ring(&o);
}
static WS* pws(int rt, cs path, cs* rel) { /* "workspaces/<ws>/..." (workspace names may hold '/') */
  path = Z(path); if (strncmp(path, "workspaces/", 11)) return 0;
  cs r = path + 11; WS* best = 0; size_t bl = 0;
  for (int i = 0; i < NW[rt]; i++) { size_t l = strlen(WL[rt][i]->name); if (!strncmp(r, WL[rt][i]->name, l) && (r[l] == '/' || !r[l]) && l >= bl) { best = WL[rt][i]; bl = l; } }
  if (best) *rel = r[bl] ? r + bl + 1 : r + bl;
  return best;
}
static void reftools(WS* w, cs rel) { /* refresh computed values of the tool a key belongs to */
  char s[512], t[512];
  if (sscanf(rel, "streams/%511[^/]/tools/%511[^/]", s, t) == 2) { Stream* st = fst(w, s); Tool* tl = st ? fto(st, t) : 0; if (tl) trefresh(tl); }
}
static int tstd(Tool* t) { static cs N[] = {"red_standard", "green_standard", "red_product_variant", "green_product_variant", "red_product_variant_dynamic", "red_high_detail_quick", "green_high_detail_quick"}; for (int i = 0; t && i < 7; i++) if (!strcasecmp(t->type, N[i])) return 1; return 0; }
static cs gname(WS* w, cs const* sg, int i) { /* standard tools list their post_processing group as post_process_parameters */
  Stream* s; return i == 4 && !strcmp(sg[0], "streams") && !strcmp(sg[2], "tools") && !strcmp(sg[4], "post_processing") && (s = fst(w, sg[1])) && tstd(fto(s, sg[3])) ? "post_process_parameters" : sg[i];
}
static cs ename(cs const* sg, int i) { return i == 1 && !strcmp(sg[0], "streams") ? "stream" : i == 3 && !strcmp(sg[2], "tools") ? "tool" : "group"; }
static void xsub(S* o, WS* w, cs pre) { /* parameters below a key prefix, as nested XML */
  size_t pl = strlen(pre); int np = 0; cs psg[64]; char pb[2048]; snprintf(pb, sizeof pb, "%s", pre);
  for (char* p = strtok(pb, "/"); p && np < 64; p = strtok(0, "/")) psg[np++] = p;
  int* ix = malloc(sizeof(int) * (w->p.n + 1)), n = 0;
  for (int i = 0; i < w->p.n; i++) if (!pl || (!strncmp(w->p.a[i].k, pre, pl) && w->p.a[i].k[pl] == '/')) ix[n++] = i;
  for (int i = 1; i < n; i++) for (int j = i; j > 0 && strcmp(w->p.a[ix[j - 1]].k, w->p.a[ix[j]].k) > 0; j--) { int q = ix[j]; ix[j] = ix[j - 1]; ix[j - 1] = q; }
  char open[64][256]; int no = 0;
  for (int i = 0; i < n; i++) {
    char kb[2048]; snprintf(kb, sizeof kb, "%s", w->p.a[ix[i]].k + (pl ? pl + 1 : 0)); cs sg[64]; int ns = 0;
    for (char* p = strtok(kb, "/"); p && ns < 64; p = strtok(0, "/")) sg[ns++] = p;
    int c = 0; while (c < no && c < ns - 1 && !strcmp(open[c], sg[c])) c++;
    while (no > c) { cs all[64]; int na = 0; for (int q = 0; q < np; q++) all[na++] = psg[q]; for (int q = 0; q < no; q++) all[na++] = open[q]; sa(o, "</%s>", ename(all, np + no - 1)); no--; }
    for (; no < ns - 1; no++) { snprintf(open[no], 256, "%s", sg[no]); cs all[64]; int na = 0; for (int q = 0; q < np; q++) all[na++] = psg[q]; for (int q = 0; q <= no; q++) all[na++] = open[q]; sa(o, "<%s name=\"%s\">", ename(all, np + no), E(gname(w, all, np + no))); }
    sa(o, "<param name=\"%s\"><value>%s</value></param>", E(sg[ns - 1]), E(w->p.a[ix[i]].v));
  }
  while (no > 0) { cs all[64]; int na = 0; for (int q = 0; q < np; q++) all[na++] = psg[q]; for (int q = 0; q < no; q++) all[na++] = open[q]; sa(o, "</%s>", ename(all, np + no - 1)); no--; }
  free(ix);
}
static U xparams(S* o, int rt, cs path) {
  cs rel = ""; WS* w = pws(rt, path, &rel); char pb[2048], relb[2048]; snprintf(pb, sizeof pb, "%s", Z(path)); snprintf(relb, sizeof relb, "%s", rel); path = pb; rel = relb;
  sa(o, "<parameters><group name=\"workspaces\">");
  if (!w) {
    if (*path && strcmp(path, "workspaces") && strcmp(path, "workspaces/")) { free(o->p); o->p = 0; return fail(3000, "unknown parameter path '%s'", path); }
    for (int i = 0; i < NW[rt]; i++) { WS* x = WL[rt][i]; for (int j = 0; j < x->ns; j++) for (int k = 0; k < x->s[j]->nt; k++) trefresh(x->s[j]->t[k]); sa(o, "<workspace name=\"%s\">", E(x->name)); xsub(o, x, ""); sa(o, "</workspace>"); }
  } else {
    reftools(w, pnorm(rel)); sa(o, "<workspace name=\"%s\">", E(w->name));
    char rb[2048]; snprintf(rb, sizeof rb, "%s", pnorm(rel)); cs sg[64]; int n = 0;
    for (char* p = strtok(rb, "/"); p && n < 64; p = strtok(0, "/")) sg[n++] = p;
    char a[512], b[512], g[6]; int tg = sscanf(rel, "streams/%511[^/]/tools/%511[^/]/%5[^/]", a, b, g) == 3 && !strcmp(g, "tool"); /* the tools/T/tool/ alias lists as the tool's "tool" group */
    for (int i = 0; i < n; i++) sa(o, "%s<%s name=\"%s\">", i == 4 && tg ? "<group name=\"tool\">" : "", ename(sg, i), E(gname(w, sg, i)));
    if (n == 4 && tg) sa(o, "<group name=\"tool\">");
    xsub(o, w, pnorm(rel));
    if (n == 4 && tg) sa(o, "</group>");
    for (int i = n - 1; i >= 0; i--) sa(o, "</%s>%s", ename(sg, i), i == 4 && tg ? "</group>" : "");
    sa(o, "</workspace>");
  }
  sa(o, "</group></parameters>"); return 0;
}
static U pget(int rt, cs path, S* o) {
  cs rel; WS* w = pws(rt, path, &rel);
  if (!w) return fail(3000, "no open workspace for parameter '%s'", Z(path));
  rel = pnorm(rel); reftools(w, rel); cs v = kget(&w->p, rel);
  if (!v) return fail(3000, "unknown parameter '%s'", Z(path));
  sa(o, "%s", v); return 0;
}

/* ---------- creation ---------- */
static char tcat(cs ty) { /* the library's tool type names */
  static cs N = " blue b blue_read b red_legacy r red_standard r anomaly_detection r red_product_variant r red_product_variant_dynamic r red_high_detail_quick r"
                " green_legacy g green_standard g green_product_variant g green_high_detail_quick g ";
  char b[128]; snprintf(b, sizeof b, " %s ", Z(ty)); for (char* p = b; *p; p++) *p = tolower(*p);
  cs f = strlen(b) > 3 ? strstr(N, b) : 0; return f ? f[strlen(b)] : 0;
}
static Tool* tnew(Stream* s, cs name, cs parent, cs type) {
  Tool* t = calloc(1, sizeof *t); t->name = sdup(name); t->parent = sdup(parent); t->type = sdup(type); t->cat = tcat(type); t->st = s;
  uuid(t->uuid); pthread_cond_init(&t->cv, 0); t->needs = 1; *PUSH(s->t, s->nt) = t; return t;
}
static Stream* snew(WS* w, cs name) {
  Stream* s = calloc(1, sizeof *s); s->name = sdup(name); s->rx = sdup(""); s->fw = 1; s->ws = w; uuid(s->uuid); *PUSH(w->s, w->ns) = s;
  if (!kget(&w->p, F("streams/%s/description", name))) kset(&w->p, F("streams/%s/description", name), "");
  return s;
}
static WS* wnew(int rt, cs name, cs path) {
  WS* w = calloc(1, sizeof *w); w->name = sdup(name); w->path = sdup(path); w->rt = rt; uuid(w->uuid); w->lastmod = now();
  kset(&w->p, "description", ""); kset(&w->p, "deployment_target", "PC"); *PUSH(WL[rt], NW[rt]) = w; return w;
}

/* ---------- persistence: one text record per line, tab separated ---------- */
static void wtool(FILE* f, Tool* t, int rel) {
  fprintf(f, "t\t%s\t%s\t%s\t%s\t%d %d %d\n", X(t->name), X(t->parent), X(t->type), t->uuid, t->trained, t->needs, t->legacy);
  for (int i = 0; i < t->col.n; i++) fprintf(f, "tc\t%s\t%s\n", X(t->col.a[i].k), X(t->col.a[i].v));
  if (t->nm) { fprintf(f, "m\t%d\t", t->nm); for (int i = 0; i < t->nm; i++) fprintf(f, "%.7g ", t->m[i]); fputc('\n', f); }
  for (int i = 0; i < t->ncls; i++) fprintf(f, "k\t%s\n", X(t->cls[i]));
  for (int i = 0; i < t->nv; i++) {
    View* v = &t->v[i];
    if (!(v->lab || v->train || v->valid || v->bm || v->proc || *v->grp || *v->memo || *v->mask || v->lc || v->unk)) continue;
    if (*v->mask) fprintf(f, "vm\t%s\t%s\n", X(v->img), v->mask);
    if (v->lc || v->unk) fprintf(f, "vx\t%s\t%d %d %g\n", X(v->img), v->lc, v->unk, v->lq);
    fprintf(f, "v\t%s\t%d %d %d %d %d %d %d\t%s\t%s\n", X(v->img), v->lab, v->train, v->valid, v->manual, v->bm, v->proc, v->sref, X(v->grp), X(v->memo));
    for (int j = 0; j < v->nrg; j++) { fprintf(f, "r\t%s\t%s\t%d\t", X(v->img), X(v->rg[j].cls), v->rg[j].inner); for (int q = 0; q < v->rg[j].n; q++) fprintf(f, "%.3f,%.3f ", v->rg[j].p[2 * q], v->rg[j].p[2 * q + 1]); fputc('\n', f); }
    for (int j = 0; j < v->ntg; j++) fprintf(f, "g\t%s\t%s\n", X(v->img), X(v->tg[j]));
    for (int j = 0; j < v->nft; j++) { Feat* e = &v->ft[j]; fprintf(f, "f\t%s\t%s\t%g %g %g %g %g\n", X(v->img), X(e->id), e->x, e->y, e->a, e->w, e->h); }
  }
  if (*t->mfile) fprintf(f, "tm\t%s\n", t->mfile);
  for (int i = 0; i < t->nlg; i++) { LG* l = &t->lg[i]; fprintf(f, "l\t%d %g %g %g %g %g\n", l->idx, l->el, l->minl, l->curl, l->mine, l->cure); }
  if (rel) { char pre[2048]; snprintf(pre, sizeof pre, "%s", TP(t)); size_t n = strlen(pre); KVs* p = &t->st->ws->p; for (int i = 0; i < p->n; i++) if (!strncmp(p->a[i].k, pre, n)) fprintf(f, "tp\t%s\t%s\n", X(p->a[i].k + n), X(p->a[i].v)); }
}
static void wstream(FILE* f, Stream* s, int imgs, cs name, cs uid) {
  fprintf(f, "s\t%s\t%s\t%s\t%d\n", X(name), uid, X(s->rx), s->fw);
  for (int j = 0; j < s->tit.n; j++) fprintf(f, "st\t%s\t%s\n", X(s->tit.a[j].k), X(s->tit.a[j].v));
  for (int j = 0; j < s->setc.n; j++) fprintf(f, "sc\t%s\t%s\n", X(s->setc.a[j].k), X(s->setc.a[j].v));
  for (int j = 0; j < s->psc.n; j++) fprintf(f, "pc\t%s\t%s\n", X(s->psc.a[j].k), X(s->psc.a[j].v));
  for (int j = 0; imgs && j < s->nim; j++) { Img* m = &s->im[j]; fprintf(f, "i\t%s\t%s\t%u %u %u %u\t%.3f\t%s", X(m->name), m->file, m->w, m->h, m->c, m->dep, m->added, X(m->sets)); fprintf(f, "\t%s\n", X(m->pset)); }
  for (int j = 0; j < s->nt; j++) wtool(f, s->t[j], 0);
}
static void wws(FILE* f, WS* w, int imgs) {
  fprintf(f, "ws\t%s\t%d\n", w->uuid, w->ver);
  for (int i = 0; i < w->p.n; i++) fprintf(f, "p\t%s\t%s\n", X(w->p.a[i].k), X(w->p.a[i].v));
  for (int i = 0; i < w->ns; i++) wstream(f, w->s[i], imgs, w->s[i]->name, w->s[i]->uuid);
}
static void unesc(char* s) { char* d = s; for (; *s; s++) if (*s == '\\' && s[1]) { s++; *d++ = *s == 't' ? '\t' : *s == 'n' ? '\n' : *s; } else *d++ = *s; *d = 0; }
static void dpts(cs s, double** p, int* n) { *p = 0; *n = 0; double x, y; int k; while (sscanf(s, "%lf,%lf%n", &x, &y, &k) == 2) { *p = realloc(*p, sizeof(double) * 2 * (*n + 1)); (*p)[2 * *n] = x; (*p)[2 * *n + 1] = y; (*n)++; s += k; } }
static void rws(WS* w, char* txt, Stream* s, Tool* ft) { /* records into w (or into the single tool ft) */
  Tool* t = ft; char* sv = 0;
  for (char* l = strtok_r(txt, "\n", &sv); l; l = strtok_r(0, "\n", &sv)) {
    char* f[12]; int n = 0; f[n++] = l;
    for (char* p = l; *p; p++) if (*p == '\t' && n < 12) { *p = 0; f[n++] = p + 1; }
    for (int i = 0; i < n; i++) unesc(f[i]);
    for (int i = n; i < 12; i++) f[i] = "";
    cs g = f[0];
    if (!strcmp(g, "ws") && !ft) { snprintf(w->uuid, 40, "%s", f[1]); w->ver = atoi(f[2]); }
    else if (!strcmp(g, "p") && !ft) kset(&w->p, f[1], f[2]);
    else if (!strcmp(g, "s") && !ft) { s = snew(w, f[1]); snprintf(s->uuid, 40, "%s", f[2]); setstr(&s->rx, f[3]); s->fw = atoi(f[4]); t = 0; }
    else if (!strcmp(g, "st") && s) kset(&s->tit, f[1], f[2]);
    else if (!strcmp(g, "sc") && s) kset(&s->setc, f[1], f[2]);
    else if (!strcmp(g, "pc") && s) kset(&s->psc, f[1], f[2]);
    else if (!strcmp(g, "i") && s) { Img* m = PUSH(s->im, s->nim); m->name = sdup(f[1]); snprintf(m->file, 48, "%s", f[2]); sscanf(f[3], "%u %u %u %u", &m->w, &m->h, &m->c, &m->dep); m->added = atof(f[4]); m->sets = sdup(f[5]); m->pset = sdup(f[6]); }
    else if (!strcmp(g, "t") && s) {
      if (ft) { setstr(&t->type, f[3]); t->cat = tcat(f[3]); } else { t = tnew(s, f[1], f[2], f[3]); snprintf(t->uuid, 40, "%s", f[4]); }
      sscanf(f[5], "%d %d %d", &t->trained, &t->needs, &t->legacy);
    } else if (!t) continue;
    else if (!strcmp(g, "tc")) kset(&t->col, f[1], f[2]);
    else if (!strcmp(g, "m")) { t->nm = atoi(f[1]); t->m = calloc(t->nm + 1, sizeof(float)); char* p = f[2]; for (int i = 0; i < t->nm; i++) t->m[i] = strtof(p, &p); }
    else if (!strcmp(g, "k")) *PUSH(t->cls, t->ncls) = sdup(f[1]);
    else if (!strcmp(g, "v")) { View* v = fvw(t, f[1], 1); sscanf(f[2], "%d %d %d %d %d %d %d", &v->lab, &v->train, &v->valid, &v->manual, &v->bm, &v->proc, &v->sref); setstr(&v->grp, f[3]); setstr(&v->memo, f[4]); }
    else if (!strcmp(g, "r")) { View* v = fvw(t, f[1], 1); Poly* p = PUSH(v->rg, v->nrg); p->cls = sdup(f[2]); p->inner = atoi(f[3]); dpts(f[4], &p->p, &p->n); }
    else if (!strcmp(g, "g")) { View* v = fvw(t, f[1], 1); *PUSH(v->tg, v->ntg) = sdup(f[2]); }
    else if (!strcmp(g, "f")) { View* v = fvw(t, f[1], 1); Feat* e = PUSH(v->ft, v->nft); snprintf(e->id, 64, "%s", f[2]); sscanf(f[3], "%lf %lf %lf %lf %lf", &e->x, &e->y, &e->a, &e->w, &e->h); }
    else if (!strcmp(g, "l")) { LG* e = PUSH(t->lg, t->nlg); sscanf(f[1], "%d %lf %lf %lf %lf %lf", &e->idx, &e->el, &e->minl, &e->curl, &e->mine, &e->cure); t->ep = t->nep = e->cure; t->curl = e->curl; t->minl = e->minl; t->minep = e->mine; }
    else if (!strcmp(g, "tp")) kset(&w->p, F("%s%s", TP(t), f[1]), f[2]);
    else if (!strcmp(g, "tm")) snprintf(t->mfile, 48, "%s", f[1]);
    else if (!strcmp(g, "vm")) snprintf(fvw(t, f[1], 1)->mask, 48, "%s", f[2]);
    else if (!strcmp(g, "vx")) { View* v = fvw(t, f[1], 1); sscanf(f[2], "%d %d %lf", &v->lc, &v->unk, &v->lq); }
  }
}
static char* serial(WS* w, int imgs, Tool* t, size_t* n) { char* b; FILE* f = open_memstream(&b, n); if (t) wtool(f, t, 1); else wws(f, w, imgs); fclose(f); return b; }
static cs vfile(WS* w, int v, int as) { return F("%s/workspace_%d.vws%s", w->path, v, as ? "~" : ""); }
static U wsave(WS* w, int as) {
  size_t n; char* b = serial(w, 1, 0, &n); mkdirs(w->path);
  int e = wrfile(vfile(w, w->ver, as), b, n); free(b);
  if (e) return fail(1000, "cannot write workspace '%s' to '%s'", w->name, w->path);
  if (!as) { cs c = F("%d", w->ver); wrfile(F("%s/current", w->path), c, strlen(c)); unlink(vfile(w, w->ver, 1)); w->mod = 0; }
  w->modas = 0; w->lastmod = now(); return 0;
}
static cs versions(WS* w) {
  S o = {0}; int v[256], n = 0; DIR* d = opendir(w->path); struct dirent* e;
  while (d && (e = readdir(d)) && n < 256) { int k, c; if (sscanf(e->d_name, "workspace_%d.vws%n", &k, &c) == 1 && !e->d_name[c]) v[n++] = k; }
  if (d) closedir(d);
  for (int i = 0; i < n; i++) for (int j = i + 1; j < n; j++) if (v[j] < v[i]) { int q = v[i]; v[i] = v[j]; v[j] = q; }
  for (int i = 0; i < n; i++) sa(&o, "%s%d", i ? ";" : "", v[i]);
  return ring(&o);
}
static U wread(WS* w, int ver, int rec) { /* (re)load a version from disk into w */
  size_t n; char* b = rec ? rdfile(vfile(w, ver, 1), &n) : 0; if (!b) b = rdfile(vfile(w, ver, 0), &n);
  if (!b) return fail(3000, "workspace '%s' has no saved version %d in '%s'", w->name, ver, w->path);
  for (int i = 0; i < w->ns; i++) sfree(w->s[i]); w->ns = 0; kfree(&w->p);
  rws(w, b, 0, 0); free(b); w->ver = ver; w->mod = rec; w->modas = 0;
  struct stat st; w->lastmod = stat(vfile(w, ver, 0), &st) ? now() : st.st_mtime; return 0;
}
static U wopen(cs name, cs path, int rec) {
  if (fws(0, name)) return fail(5000, "workspace '%s' is already open", name);
  size_t n; char* c = rdfile(F("%s/current", path), &n); int v = c ? atoi(c) : 0; free(c);
  WS* w = wnew(0, name, path); U e = wread(w, v, rec);
  if (e) { cs vs = versions(w); if (*vs) e = wread(w, atoi(vs), rec); }
  if (e) { wdrop(w); return e; }
  return 0;
}
/* archives (.vwsa exports, .vrws runtime workspaces): "VARC1\n" then "<name>\t<size>\n<bytes>" per entry */
static void aradd(S* a, cs name, const void* d, size_t n) { if (!a->n) sb(a, "VARC1\n", 6); sa(a, "%s\t%zu\n", name, n); sb(a, d, n); }
static const char* arget(const char* a, size_t an, cs name, size_t* n) {
  if (an < 6 || memcmp(a, "VARC1\n", 6)) return 0;
  for (size_t i = 6; i < an;) {
    const char* nl = memchr(a + i, '\n', an - i); if (!nl) return 0;
    char nm[1024]; size_t sz = 0; const char* tb = memchr(a + i, '\t', nl - a - i); if (!tb) return 0;
    snprintf(nm, sizeof nm, "%.*s", (int)(tb - a - i), a + i); sz = strtoull(tb + 1, 0, 10); i = nl - a + 1;
    if (i + sz > an) return 0;
    if (!strcmp(nm, name)) { *n = sz; return a + i; }
    i += sz;
  }
  return 0;
}
static void arws(WS* w, int imgs, S* a) {
  size_t n; char* b = serial(w, imgs, 0, &n); aradd(a, "workspace.vws", b, n); free(b);
  for (int i = 0; imgs && i < w->ns; i++) for (int j = 0; j < w->s[i]->nim; j++) {
    cs f = w->s[i]->im[j].file; char* d = rdfile(F("%s/images/%s", w->path, f), &n); if (d) { aradd(a, F("images/%s", f), d, n); free(d); }
  }
  for (int i = 0; i < w->ns; i++) for (int j = 0; j < w->s[i]->nt; j++) { /* masks */
    Tool* t = w->s[i]->t[j]; for (int k = -1; k < (imgs ? t->nv : 0); k++) {
      cs f = k < 0 ? t->mfile : t->v[k].mask; char* d = *f ? rdfile(F("%s/images/%s", w->path, f), &n) : 0; if (d) { aradd(a, F("images/%s", f), d, n); free(d); }
    }
  }
}
static U arimport(cs name, cs path, const char* a, size_t an) { /* unpack into a workspace folder and open it */
  size_t n; const char* v = arget(a, an, "workspace.vws", &n);
  if (!v) return fail(4000, "not a workspace archive");
  if (fws(0, name)) return fail(5000, "workspace '%s' is already open", name);
  mkdirs(F("%s/images", path));
  char* t = strndup(v, n); WS tmp = {0}; tmp.path = (char*)path; tmp.name = (char*)name; rws(&tmp, t, 0, 0); free(t);
  for (int i = 0; i < tmp.ns; i++) for (int j = 0; j < tmp.s[i]->nt; j++) { /* masks */
    Tool* q = tmp.s[i]->t[j]; for (int m = -1; m < q->nv; m++) { size_t k; cs f = m < 0 ? q->mfile : q->v[m].mask; const char* d = *f ? arget(a, an, F("images/%s", f), &k) : 0; if (d) wrfile(F("%s/images/%s", path, f), d, k); }
  }
  for (int i = 0; i < tmp.ns; i++) for (int j = 0; j < tmp.s[i]->nim; j++) {
    size_t k; cs f = tmp.s[i]->im[j].file; const char* d = arget(a, an, F("images/%s", f), &k); if (d) wrfile(F("%s/images/%s", path, f), d, k);
  }
  tmp.ver = 0; U e = 0;
  if (wrfile(vfile(&tmp, 0, 0), v, n) || wrfile(F("%s/current", path), "0", 1)) e = fail(1000, "cannot write workspace to '%s'", path);
  for (int i = 0; i < tmp.ns; i++) sfree(tmp.s[i]); free(tmp.s); kfree(&tmp.p);
  return e ? e : wopen(name, path, 0);
}
static U ipx(Img* m, WS* w) { /* pixels of a database image, loaded on demand */
  if (m->px.d) return 0;
  size_t n; char* b = rdfile(F("%s/images/%s", w->path, m->file), &n);
  if (!b) return fail(3000, "image file of '%s' is missing", m->name);
  U e = idec((unsigned char*)b, n, &m->px, 0); free(b); return e;
}

/* ---------- processing: Red range of the good images, Green nearest class mean, Blue bright maxima ---------- */
#define GR 64
#define GD 67
#define RD .1f /* Red: a cell this far outside the good range scores 1 */
typedef struct { char id[40]; RImg im; } Rsc;
static Rsc RS[256]; static int nrs;
static cs rsadd(const unsigned char* px, int w, int h) { Rsc* r = &RS[nrs++ % 256]; free(r->im.d); uuid(r->id); r->im = (RImg){w, h, 1, malloc(w * h), 0, w}; memcpy(r->im.d, px, w * h); return r->id; }
static void gfeat(const RImg* m, float* f) {
  grid(m, 8, 8, f);
  for (int c = 0; c < 3; c++) { double s = 0; int n = 0; for (uint32_t y = 0; y < m->h; y += 1 + m->h / 32) for (uint32_t x = 0; x < m->w; x += 1 + m->w / 32) { s += chv(m, x, y, c < (int)m->c ? c : 0); n++; } f[64 + c] = s / n; }
}
static int comps(const unsigned char* mk, const float* val, int gw, int gh, Rg** out) { /* 4-connected components */
  int *lab = calloc(gw * gh, sizeof(int)), *q = malloc(sizeof(int) * gw * gh), n = 0;
  for (int i = 0; i < gw * gh; i++) if (mk[i] && !lab[i]) {
    Rg* r = PUSH(*out, n); r->x0 = r->y0 = 1e9; r->x1 = r->y1 = -1; int qh = 0, qt = 0; double s = 0; q[qt++] = i; lab[i] = n;
    while (qh < qt) {
      int c = q[qh++], x = c % gw, y = c / gw;
      if (x < r->x0) r->x0 = x; if (y < r->y0) r->y0 = y; if (x > r->x1) r->x1 = x; if (y > r->y1) r->y1 = y;
      r->area++; s += val ? val[c] : 1; r->cx += x + .5; r->cy += y + .5;
      int nb[4] = {x > 0 ? c - 1 : -1, x < gw - 1 ? c + 1 : -1, y > 0 ? c - gw : -1, y < gh - 1 ? c + gw : -1};
      for (int k = 0; k < 4; k++) if (nb[k] >= 0 && mk[nb[k]] && !lab[nb[k]]) { lab[nb[k]] = n; q[qt++] = nb[k]; }
    }
    r->score = s / r->area; r->cx /= r->area; r->cy /= r->area; r->x1++; r->y1++;
  }
  free(lab); free(q); return n;
}
static double rdev(const float* lo, const float* hi, const float* x, int g, float* d) { /* cells outside [lo,hi], 3x3 averaged (drops specks); max */
  float* e = malloc(sizeof(float) * g * g); double mx = 0;
  for (int i = 0; i < g * g; i++) e[i] = fminf(1, fmaxf(0, fmaxf(lo[i] - x[i], x[i] - hi[i])) / RD);
  for (int y = 0; y < g; y++) for (int x0 = 0; x0 < g; x0++) {
    double sum = 0; for (int dy = -1; dy <= 1; dy++) for (int dx = -1; dx <= 1; dx++) { int yy = y + dy, xx = x0 + dx; if (yy >= 0 && xx >= 0 && yy < g && xx < g) sum += e[yy * g + xx]; }
    d[y * g + x0] = sum / 9; mx = fmax(mx, sum / 9);
  }
  free(e); return mx;
}
static int ivl(cs v, double* lo, double* hi) { /* "[lower,upper]" (a single number is both) */
  if (!v || !*v) return 0; int k = sscanf(v, " [ %lf , %lf ]", lo, hi); if (k == 2) return 1;
  if (sscanf(v, "%lf", lo) != 1) return 0; *hi = *lo; return 1;
}
static void redthr(Tool* t, Res* r) { r->thr = r->th2 = t->nm > 2 ? t->m[2] : 0.1; ivl(tpar(t, "post_processing/red/threshold"), &r->thr, &r->th2); }
static RImg* tmask(Tool* t) { /* the tool's region-of-interest mask, loaded on demand */
  size_t n; char* b = !t->mask.d && *t->mfile ? rdfile(F("%s/images/%s", t->st->ws->path, t->mfile), &n) : 0;
  if (b) { idec((unsigned char*)b, n, &t->mask, 0); free(b); }
  return t->mask.d ? &t->mask : 0;
}
static void proc(Tool* t, const RImg* im, Res* r) {
  double t0 = now(); memset(r, 0, sizeof *r);
  if (!t->trained || t->nm < 4) return;
  r->ok = 1;
  if (t->cat == 'r') {
    int g = (int)t->m[1]; float *x = malloc(sizeof(float) * g * g), *d = malloc(sizeof(float) * g * g); unsigned char* mk = malloc(g * g);
    grid(im, g, g, x);
    r->score = rdev(t->m + 4, t->m + 4 + g * g, x, g, d); RImg* msk = tmask(t);
    if (!strcmp(Z(tpar(t, "processing/red/use_baseline")), "true")) { double bl = tnum(t, "processing/red/baseline", 0); r->score = 0; for (int i = 0; i < g * g; i++) r->score = fmax(r->score, d[i] = fmax(0, d[i] - bl)); }
    if (msk) { float* mg = malloc(sizeof(float) * g * g); grid(msk, g, g, mg); r->score = 0; for (int i = 0; i < g * g; i++) { if (mg[i] < .5) d[i] = 0; r->score = fmax(r->score, d[i]); } free(mg); }
    for (int i = 0; i < g * g; i++) mk[i] = d[i] > t->m[3];
    redthr(t, r); r->nrg = comps(mk, d, g, g, &r->rg);
    double sx = (double)im->w / g, sy = (double)im->h / g;
    for (int i = 0; i < r->nrg; i++) { Rg* q = &r->rg[i]; q->x0 *= sx; q->x1 *= sx; q->y0 *= sy; q->y1 *= sy; q->cx *= sx; q->cy *= sy; q->area *= sx * sy; }
    r->hw = r->hh = g; r->heat = malloc(g * g);
    for (int i = 0; i < g * g; i++) r->heat[i] = (unsigned char)(d[i] * 255 + .5);
    free(x); free(d); free(mk);
  } else if (t->cat == 'g') {
    int nc = (int)t->m[2]; double T = t->m[3], z = 0; float f[GD]; gfeat(im, f);
    r->ntg = nc; r->ti = malloc(sizeof(int) * nc); r->ts = malloc(sizeof(double) * nc);
    for (int k = 0; k < nc; k++) { double d = 0; for (int i = 0; i < GD; i++) d += (f[i] - t->m[4 + k * GD + i]) * (f[i] - t->m[4 + k * GD + i]); r->ts[k] = exp(-sqrt(d / GD) / T); z += r->ts[k]; r->ti[k] = k; }
    for (int k = 0; k < nc; k++) r->ts[k] /= z > 0 ? z : 1;
    for (int a = 0; a < nc; a++) for (int b = a + 1; b < nc; b++) if (r->ts[b] > r->ts[a]) { double q = r->ts[a]; r->ts[a] = r->ts[b]; r->ts[b] = q; int k = r->ti[a]; r->ti[a] = r->ti[b]; r->ti[b] = k; }
    r->score = nc ? r->ts[0] : 0; r->unc = nc > 1 ? 1 - (r->ts[0] - r->ts[1]) : 0; r->thr = tnum(t, "post_processing/green/threshold", 0.5);
    if (nc) { /* heat: cells that look more like the best tag than like the runner-up (or like the only tag) */
      float *a = t->m + 4 + r->ti[0] * GD, *b = nc > 1 ? t->m + 4 + r->ti[1] * GD : 0, e[64]; double mx = 0; r->hw = r->hh = 8; r->heat = malloc(64);
      for (int i = 0; i < 64; i++) { e[i] = b ? fmaxf(0, fabsf(f[i] - b[i]) - fabsf(f[i] - a[i])) : fmaxf(0, 1 - fabsf(f[i] - a[i]) / RD); mx = fmax(mx, e[i]); }
      for (int i = 0; i < 64; i++) r->heat[i] = (unsigned char)(mx > 0 ? e[i] / mx * 255 + .5 : 0);
    }
  } else {
    int bw = im->w < 128 ? im->w : 128, bh = im->h * bw / im->w; if (bh < 1) bh = 1;
    float* g = malloc(sizeof(float) * bw * bh); grid(im, bw, bh, g);
    int nid = (int)t->m[1]; double thr = t->m[2], size = t->m[3];
    for (int i = 0; i < bw * bh; i++) {
      if (g[i] < thr) continue; int x = i % bw, y = i / bw, mx = 1; double lo = g[i];
      for (int dy = -2; dy <= 2 && mx; dy++) for (int dx = -2; dx <= 2; dx++) {
        int xx = x + dx, yy = y + dy, j = yy * bw + xx; if ((!dx && !dy) || xx < 0 || yy < 0 || xx >= bw || yy >= bh) continue;
        if (g[j] > g[i] || (g[j] == g[i] && j < i)) { mx = 0; break; }
        lo = fmin(lo, g[j]);
      }
      if (!mx || g[i] - lo < .05) continue; /* a maximum standing out of its surroundings */
      int best = 0; for (int k = 1; k < nid; k++) if (fabs(g[i] - t->m[4 + k]) < fabs(g[i] - t->m[4 + best])) best = k;
      Feat* e = PUSH(r->ft, r->nft); r->ts = realloc(r->ts, sizeof(double) * r->nft); r->ts[r->nft - 1] = g[i];
      snprintf(e->id, 64, "%s", nid && best < t->ncls ? t->cls[best] : "?");
      e->x = (x + .5) * im->w / bw; e->y = (y + .5) * im->h / bh; e->w = e->h = size;
    }
    r->score = r->nft; free(g);
  }
  r->dur = (now() - t0) * 1000;
}
static View* vget(Tool* t, Img* im) { return fvw(t, im->name, 0); }
static Res* vres(Tool* t, Img* im) { /* cached result of a processed database view */
  View* v = vget(t, im); if (!v || !v->proc || !t->trained) return 0;
  if (!v->rcv) { if (ipx(im, t->st->ws)) return 0; proc(t, &im->px, &v->rc); v->rcv = 1; }
  return &v->rc;
}

/* ---------- XML ---------- */
static cs tname(Tool* t) { return t->cat == 'r' ? "red" : t->cat == 'g' ? "green" : !strcasecmp(t->type, "blue_read") ? "blue_read" : "blue"; }
static double jnum(cs js, cs k, double d) { cs p = strstr(Z(js), F("\"%s\":", k)); return p ? atof(p + strlen(k) + 3) : d; } /* a number in {"map":{...}} */
static cs tcol(Tool* t, cs c) { cs v = kget(&t->col, c); return v ? v : t->cat == 'r' ? "#ff0000" : "#00ff00"; }
static void pbox(Poly* p, double* b) { b[0] = b[1] = 1e18; b[2] = b[3] = -1e18; for (int i = 0; i < p->n; i++) { b[0] = fmin(b[0], p->p[2 * i]); b[1] = fmin(b[1], p->p[2 * i + 1]); b[2] = fmax(b[2], p->p[2 * i]); b[3] = fmax(b[3], p->p[2 * i + 1]); } }
static double ovl(const double* a, const double* b) { double w = fmin(a[2], b[2]) - fmax(a[0], b[0]), h = fmin(a[3], b[3]) - fmax(a[1], b[1]); return w > 0 && h > 0 ? w * h : 0; }
static void xpts(S* o, Poly* p) { for (int i = 0; i < p->n; i++) sa(o, "%s%.2f,%.2f", i ? " " : "", p->p[2 * i], p->p[2 * i + 1]); }
static void xview(S* o, Tool* t, View* v, Res* r, uint32_t w, uint32_t h) {
  char id[40]; uuid(id);
  sa(o, "<view uuid=\"%s\" size=\"%ux%u\" pose=\"1,0,0,1,0,0\" ref_pose=\"1,0,0,1,0,0\" group=\"%s\">", id, w, h, E(v ? v->grp : ""));
  if (t) {
    cs nm = tname(t); int ok = r && r->ok;
    if (t->cat == 'r') {
      if (ok) sa(o, "<red score=\"%.6f\" threshold=\"[%g,%g]\" filtered_score=\"%.6f\" uncertainty=\"0\" mode=\"deviation\"", r->score, r->thr, r->th2, r->score);
      else sa(o, "<red mode=\"deviation\"");
      sa(o, " label_checking=\"false\" aial_encoded=\"%s\"", TF(v && v->enc)); if (v && v->lc) sa(o, " label_quality=\"%.4f\"", v->lq); sa(o, ">");
      S pt = {0}; /* label check: a patch for each labeled region, with how much of it the tool finds */
      for (int j = 0; v && v->lc && j < v->nrg; j++) if (!v->rg[j].inner) {
        double lb[4], cv = 0; pbox(&v->rg[j], lb); for (int i = 0; ok && i < r->nrg; i++) { double bb[4] = {r->rg[i].x0, r->rg[i].y0, r->rg[i].x1, r->rg[i].y1}; cv += ovl(bb, lb); }
        double a = (lb[2] - lb[0]) * (lb[3] - lb[1]); sa(&pt, "<patch label_quality=\"%.4f\" rect=\"%d,%d,%d,%d\"/>", a > 0 ? fmin(1, cv / a) : 0, (int)lb[0], (int)lb[1], (int)(lb[2] - lb[0]), (int)(lb[3] - lb[1]));
      }
      if (pt.p) { sa(o, "<label_checker_results>%s</label_checker_results>", pt.p); free(pt.p); }
      for (int i = 0; ok && i < r->nrg; i++) {
        Rg* q = &r->rg[i]; double bb[4] = {q->x0, q->y0, q->x1, q->y1}, cov = 0; S c = {0};
        for (int j = 0, k = 0; v && j < v->nrg; j++) if (!v->rg[j].inner) { double lb[4]; pbox(&v->rg[j], lb); double a = ovl(bb, lb); if (a > 0) { sa(&c, "%s%d", c.n ? " " : "", k); cov += a; } k++; }
        cov /= (q->x1 - q->x0) * (q->y1 - q->y0);
        sa(o, "<region name=\"%s\" score=\"%.6f\" color=\"%s\" area=\"%.1f\" perimeter=\"%.1f\" center=\"%.2f,%.2f\" points=\"%.1f,%.1f %.1f,%.1f %.1f,%.1f %.1f,%.1f\" coverage=\"%.3f\" covers=\"%s\"/>",
           E(t->ncls ? t->cls[0] : "defect"), q->score, E(tcol(t, t->ncls ? t->cls[0] : "defect")), q->area, 2 * (q->x1 - q->x0 + q->y1 - q->y0), q->cx, q->cy,
           q->x0, q->y0, q->x1, q->y0, q->x1, q->y1, q->x0, q->y1, cov > 1 ? 1 : cov, c.p ? c.p : ""); free(c.p);
      }
      for (int i = 0; ok && i < t->ncls; i++) sa(o, "<threshold name=\"%s\" value=\"%g\"/>", E(t->cls[i]), jnum(tpar(t, "post_processing/red/region_thresholds"), t->cls[i], r->th2));
      if (ok) sa(o, "<resource name=\"heat_map\" uuid=\"%s\"/>", rsadd(r->heat, r->hw, r->hh));
    } else if (t->cat == 'g') {
      if (ok) sa(o, "<green exclusive=\"true\" threshold=\"%g\" uncertainty=\"%.6f\" outlier_score=\"0\"", r->thr, r->unc); else sa(o, "<green exclusive=\"true\"");
      sa(o, " label_checking=\"false\""); if (v && v->lc) sa(o, " label_quality=\"%.4f\"", v->lq); sa(o, ">");
      for (int i = 0; ok && i < r->ntg; i++) sa(o, "<tag name=\"%s\" score=\"%.6f\"/>", E(t->cls[r->ti[i]]), r->ts[i]);
      if (ok && r->heat) sa(o, "<resource name=\"heat_map\" uuid=\"%s\"/>", rsadd(r->heat, r->hw, r->hh));
      if (ok) { sa(o, "<tag_thresholds>"); for (int i = 0; i < t->ncls; i++) sa(o, "<tag name=\"%s\" threshold=\"%g\"/>", E(t->cls[i]), jnum(tpar(t, "post_processing/green/tag_thresholds"), t->cls[i], r->thr)); sa(o, "</tag_thresholds>"); }
    } else {
      sa(o, "<blue oriented=\"false\" scaled=\"false\" aspected=\"false\" show_feature_chiclets=\"%s\" show_rectangular_features=\"%s\">",
         Z(tpar(t, "post_processing/display/blue/show_feature_chiclets")), Z(tpar(t, "post_processing/display/blue/show_rectangular_features")));
      for (int i = 0; ok && i < r->nft; i++) {
        Feat* e = &r->ft[i]; int cv = -1;
        for (int j = 0; v && j < v->nft; j++) if (hypot(v->ft[j].x - e->x, v->ft[j].y - e->y) < e->w / 2) { cv = j; break; }
        sa(o, "<feat id=\"%s\" loc=\"%.2f,%.2f\" size=\"%.1fx%.1f\" angle=\"%g\" score=\"%.4f\" covers=\"%d\"/>", E(e->id), e->x, e->y, e->w, e->h, e->a, r->ts[i], cv);
      }
    }
    if (v && v->lab) {
      if (t->cat == 'g') sa(o, "<label unknown=\"%s\">", TF(v->unk)); else sa(o, "<label>");
      for (int j = 0, k = 0; j < v->nrg; j++) {
        Poly* p = &v->rg[j]; if (p->inner) continue;
        double a = 0, cx = 0, cy = 0, per = 0, lb[4]; S c = {0}; pbox(p, lb);
        for (int i = 0; i < p->n; i++) { int n2 = (i + 1) % p->n; a += p->p[2 * i] * p->p[2 * n2 + 1] - p->p[2 * n2] * p->p[2 * i + 1]; cx += p->p[2 * i] / p->n; cy += p->p[2 * i + 1] / p->n; per += hypot(p->p[2 * n2] - p->p[2 * i], p->p[2 * n2 + 1] - p->p[2 * i + 1]); }
        for (int i = 0; r && r->ok && i < r->nrg; i++) { double bb[4] = {r->rg[i].x0, r->rg[i].y0, r->rg[i].x1, r->rg[i].y1}; if (ovl(bb, lb) > 0) sa(&c, "%s%d", c.n ? " " : "", i); }
        sa(o, "<region name=\"%s\" color=\"%s\" score=\"1\" area=\"%.1f\" perimeter=\"%.1f\" center=\"%.2f,%.2f\" coverage=\"1\" covers=\"%s\" points=\"", E(p->cls), E(tcol(t, p->cls)), fabs(a) / 2, per, cx, cy, c.p ? c.p : "");
        xpts(o, p); sa(o, "\">"); free(c.p);
        for (int i = j + 1; i < v->nrg && v->rg[i].inner; i++) { sa(o, "<inner points=\""); xpts(o, &v->rg[i]); sa(o, "\"/>"); }
        sa(o, "</region>"); k++;
      }
      for (int j = 0; j < v->ntg; j++) sa(o, "<tag name=\"%s\"/>", E(v->tg[j]));
      for (int j = 0; j < v->nft; j++) { Feat* e = &v->ft[j]; sa(o, "<feat id=\"%s\" loc=\"%.2f,%.2f\" size=\"%.1fx%.1f\" angle=\"%g\" score=\"1\" covers=\"-1\"/>", E(e->id), e->x, e->y, e->w, e->h, e->a); }
      sa(o, "<training_flag value=\"%s\" manual=\"%s\" validation=\"%s\"/></label>", TF(v->train), TF(v->manual), TF(v->valid));
    }
    sa(o, "</%s>", nm);
    if (r && !r->ok) sa(o, "<process_error code=\"1\"/><invalid>tool '%s' is not trained</invalid>", E(t->name));
  }
  if (v && v->bm) sa(o, "<bookmark value=\"true\"/>");
  if (v && *v->memo) sa(o, "<memo>%s</memo>", E(v->memo));
  sa(o, "</view>");
}
static void xmarking(S* o, Stream* s, Tool* t, Img* im, View* v, Res* r) {
  sa(o, "<marking tool_type=\"%s\" tool_uuid=\"%s\" added=\"%s\"", t ? E(t->type) : "", t ? t->uuid : "", tiso(im->added));
  if (r && r->ok) sa(o, " processed=\"%s\"", tiso(now()));
  sa(o, " duration_process_only=\"%.3f\" duration_post_process=\"0\"><image_info size=\"%ux%u\" channels=\"%u\" depth=\"%d\" filename=\"%s\"/><sets>",
     r && r->ok ? r->dur : -1.0, im->w, im->h, im->c, im->dep ? 16 : 8, E(im->name));
  for (cs p = Z(im->sets); *p;) { size_t n = strcspn(p, "\n"); cs nm = F("%.*s", (int)n, p); sa(o, "<set name=\"%s\" color=\"%s\"/>", E(nm), E(kget(&s->setc, nm))); p += n + !!p[n]; }
  sa(o, "</sets>"); if (*Z(im->pset)) sa(o, "<product_set name=\"%s\" color=\"%s\"/>", E(im->pset), E(kget(&s->psc, im->pset)));
  xview(o, t, v, r, im->w, im->h); sa(o, "</marking>");
}
static int nbusy(Tool* t) { return t->busy; }
static cs tenum(cs ty) { /* the object model's ToolType name of a library type name */
  static cs N[][2] = {{"blue", "Blue"}, {"blue_read", "BlueRead"}, {"red_legacy", "RedLegacy"}, {"green_legacy", "GreenLegacy"}, {"green_standard", "GreenStandard"}, {"red_standard", "RedStandard"},
    {"anomaly_detection", "AnomalyDetection"}, {"red_product_variant", "RedProductVariant"}, {"green_product_variant", "GreenProductVariant"}, {"red_product_variant_dynamic", "ProductVariant_RedOrder_Dynamic"}, {"red_high_detail_quick", "RedHighDetailQuick"}, {"green_high_detail_quick", "GreenHighDetailQuick"}};
  for (int i = 0; i < 12; i++) if (!strcasecmp(ty, N[i][0])) return N[i][1];
  return "Unknown";
}
static void xtool(S* o, Stream* s, Tool* t, int st) { /* st: the tool tree lists library type names, samples the object model's */
  sa(o, "<tool id=\"%s\" type=\"%s\" uuid=\"%s\">", E(t->name), st ? E(t->type) : tenum(t->type), t->uuid);
  if (st) {
    double el = t->busy ? now() - t->t0 : 0, eta = t->busy && t->ep ? el / t->ep * (t->nep - t->ep) : 0;
    sa(o, "<status ready=\"%s\" busy=\"%s\" loaded=\"true\" legacy_sua_model=\"%s\" needs_training=\"%s\" error=\"%s\">", TF(t->trained), TF(t->busy), TF(t->legacy), TF(t->needs || !t->trained), E(t->err));
    for (int k = 0; k < 4; k++) {
      int tr = k == 0, b = tr && t->busy; int e = (int)eta;
      sa(o, "<task taskid=\"%d\" busy=\"%s\" canceled=\"%s\" error=\"%s\">", k, TF(b), TF(tr && t->canceled), tr ? E(t->err) : "");
      if (tr) sa(o, "<progress value=\"%.4f\" eta=\"%s\" description=\"%s\" task_name=\"training\" elapsed_time=\"%d\" min_loss=\"%.6f\" min_epoch=\"%d\" current_loss=\"%.6f\" current_epoch=\"%d\"/>",
                  t->nep ? (double)t->ep / t->nep : 0, b && !t->ep ? "+infinity" : F("%d:%02d:%02d", e / 3600, e / 60 % 60, e % 60),
                  b ? F("epoch %d of %d", t->ep, t->nep) : t->canceled ? "canceled" : t->trained ? "trained" : "", (int)el, t->minl, t->minep, t->curl, t->ep);
      else sa(o, "<progress value=\"0\" eta=\"0:00:00\" description=\"\" task_name=\"%s\" elapsed_time=\"0\" min_loss=\"0\" min_epoch=\"0\" current_loss=\"0\" current_epoch=\"0\"/>", k == 1 ? "processing" : k == 2 ? "calcmaxbuff" : "labelcheck");
      sa(o, "</task>");
    }
    sa(o, "</status>");
  }
  for (int i = 0; i < s->nt; i++) if (!strcmp(s->t[i]->parent, t->name)) xtool(o, s, s->t[i], st);
  sa(o, "</tool>");
}
static int sbusy(Stream* s) { for (int i = 0; i < s->nt; i++) if (nbusy(s->t[i])) return 1; return 0; }
static int sready(Stream* s) { for (int i = 0; i < s->nt; i++) if (!s->t[i]->trained) return 0; return 1; }
static void xstreams(S* o, WS* w) {
  sa(o, "<streams>");
  for (int i = 0; i < w->ns; i++) {
    Stream* s = w->s[i]; char pre[2048]; snprintf(pre, sizeof pre, "streams/%s/", s->name); size_t pl = strlen(pre);
    sa(o, "<stream id=\"%s\" uuid=\"%s\" sample_name_regex=\"%s\" frame_window=\"%d\" busy=\"%s\" ready=\"%s\"><sample_titles>", E(s->name), s->uuid, E(s->rx), s->fw, TF(sbusy(s)), TF(sready(s)));
    for (int j = 0; j < s->tit.n; j++) sa(o, "<sample_title index=\"%s\" title=\"%s\"/>", E(s->tit.a[j].k), E(s->tit.a[j].v));
    sa(o, "</sample_titles><parameters>");
    for (int j = 0; j < w->p.n; j++) if (!strncmp(w->p.a[j].k, pre, pl) && !strchr(w->p.a[j].k + pl, '/')) sa(o, "<param name=\"%s\"><value>%s</value></param>", E(w->p.a[j].k + pl), E(w->p.a[j].v));
    sa(o, "</parameters></stream>");
  }
  sa(o, "</streams>");
}
static void xtree(S* o, Stream* s) { sa(o, "<tool_tree>"); for (int i = 0; i < s->nt; i++) if (!*s->t[i]->parent) xtool(o, s, s->t[i], 1); sa(o, "</tool_tree>"); }
static long dsize(cs p) { /* own buffer: the ring still holds the caller's strings */
  long n = 0; DIR* d = opendir(p); struct dirent* e; struct stat st; char f[4200];
  while (d && (e = readdir(d))) if (*e->d_name != '.' && (snprintf(f, sizeof f, "%s/%s", p, e->d_name), !stat(f, &st))) n += S_ISDIR(st.st_mode) ? dsize(f) : st.st_size;
  if (d) closedir(d); return n; }
static void xwslist(S* o, int rt) {
  sa(o, "<workspaces>");
  for (int i = 0; i < NW[rt]; i++) {
    WS* w = WL[rt][i]; int busy = 0, ready = w->ns > 0;
    for (int j = 0; j < w->ns; j++) { busy |= sbusy(w->s[j]); ready &= sready(w->s[j]); }
    sa(o, "<workspace id=\"%s\" is_open=\"true\" is_locked=\"false\" size=\"%ld\" ready=\"%s\" busy=\"%s\" is_modified=\"%s\" last_modified=\"%s\" is_modified_since_auto_save=\"%s\" display_name=\"%s\" uuid=\"%s\" version=\"%d\" available_versions=\"%s\"><parameters>",
       E(w->name), rt ? 0 : dsize(w->path), TF(ready), TF(busy), TF(w->mod), tmod(w->lastmod), TF(w->modas), E(w->name), w->uuid, w->ver, rt ? "" : versions(w));
    for (int j = 0; j < w->p.n; j++) if (!strchr(w->p.a[j].k, '/')) sa(o, "<param name=\"%s\"><value>%s</value></param>", E(w->p.a[j].k), E(w->p.a[j].v));
    sa(o, "</parameters></workspace>");
  }
  sa(o, "</workspaces>");
}
static int isanc(Tool* t, Tool* of) { while (of) { if (of == t) return 1; of = *of->parent ? fto(of->st, of->parent) : 0; } return 0; }
static void xsample(S* o, Stream* s, Samp* m) {
  sa(o, "<sample name=\"%s\">", E(m->name));
  for (int i = 0; i < s->nt; i++) if (!*s->t[i]->parent) xtool(o, s, s->t[i], 0);
  for (int i = 0; i < m->nim; i++) {
    Img tmp = {.name = m->name, .w = m->im[i].w, .h = m->im[i].h, .c = m->im[i].c, .dep = m->im[i].dep, .added = now(), .sets = ""};
    sa(o, "<image index=\"%d\">", i);
    for (int k = 0; k < s->nt; k++) { Tool* t = s->t[k]; if (!kget(&m->done, t->name)) continue; Res r; proc(t, &m->im[i], &r); xmarking(o, s, t, &tmp, 0, &r); rfree(&r); }
    sa(o, "</image>");
  }
  sa(o, "</sample>");
}

/* ---------- training: iterative class means, one epoch per step, status in the tool tree ---------- */
typedef struct { Tool* t; int nep, n, K, nc; float* X; int* y; double* wd; char** cls; int32_t (*cb)(void); } TJ;
static int jcls(TJ* j, cs c) { for (int i = 0; i < j->nc; i++) if (!strcmp(j->cls[i], c)) return i; *PUSH(j->cls, j->nc) = sdup(c); return j->nc - 1; }
static float* jrow(TJ* j, int y, double wd) { j->X = realloc(j->X, sizeof(float) * j->K * (j->n + 1)); j->y = realloc(j->y, sizeof(int) * (j->n + 1)); j->wd = realloc(j->wd, sizeof(double) * (j->n + 1)); j->y[j->n] = y; j->wd[j->n] = wd; return j->X + (size_t)j->K * j->n++; }
static void jfree(TJ* j) { for (int i = 0; i < j->nc; i++) free(j->cls[i]); free(j->cls); free(j->X); free(j->y); free(j->wd); free(j); }
static U tprep(Tool* t, TJ* j) {
  Stream* s = t->st; int all = 1, good = 0;
  j->t = t; j->K = t->cat == 'r' ? GR * GR : t->cat == 'g' ? GD : 1; j->nep = (int)tnum(t, "training_parameters/count_epochs", 20);
  if (j->nep < 1) j->nep = 1;
  for (int i = 0; i < t->nv; i++) if (t->v[i].lab && t->v[i].train) all = 0;
  for (int i = 0; i < s->nim; i++) {
    Img* im = &s->im[i]; View* v = vget(t, im);
    if (!v || !v->lab || (!all && !v->train)) continue;
    TRY(ipx(im, s->ws));
    if (t->cat == 'r') { int bad = 0; for (int k = 0; k < v->nrg; k++) if (!v->rg[k].inner) { jcls(j, v->rg[k].cls); bad = 1; } grid(&im->px, GR, GR, jrow(j, bad, 0)); good += !bad; }
    else if (t->cat == 'g' && v->ntg) gfeat(&im->px, jrow(j, jcls(j, v->tg[0]), 0));
    else for (int k = 0; t->cat == 'b' && k < v->nft; k++) {
      Feat* e = &v->ft[k]; double sum = 0; int n = 0;
      for (int dy = -1; dy <= 1; dy++) for (int dx = -1; dx <= 1; dx++) { int x = (int)e->x + dx, y = (int)e->y + dy; if (x >= 0 && y >= 0 && x < (int)im->px.w && y < (int)im->px.h) { sum += gpx(&im->px, x, y); n++; } }
      *jrow(j, jcls(j, e->id), e->w) = n ? sum / n : 0;
    }
  }
  if (!j->n) return fail(5000, "tool '%s' has no labeled views in its training set", t->name);
  if (t->cat == 'r' && !good) return fail(5000, "tool '%s' needs at least one good (region-free) labeled view to train", t->name);
  return 0;
}
static void* trun(void* a) {
  TJ* j = a; Tool* t = j->t; int K = j->K, nc = t->cat == 'r' ? 1 : j->nc, cancel = 0;
  float *C = calloc((size_t)nc * K, sizeof(float)), *Tm = calloc((size_t)nc * K, sizeof(float)); int* cnt = calloc(nc, sizeof(int));
  for (int i = 0; i < j->n; i++) { int c = t->cat == 'r' ? 0 : j->y[i]; if (t->cat == 'r' && j->y[i]) continue; cnt[c]++; for (int k = 0; k < K; k++) Tm[(size_t)c * K + k] += j->X[(size_t)i * K + k]; }
  for (int c = 0; c < nc; c++) for (int k = 0; k < K; k++) { Tm[(size_t)c * K + k] /= cnt[c] ? cnt[c] : 1; C[(size_t)c * K + k] = t->cat == 'r' ? .5f : 0; }
  for (int e = 1; e <= j->nep; e++) {
    if (t->stop || (j->cb && j->cb())) { cancel = 1; break; }
    for (size_t k = 0; k < (size_t)nc * K; k++) C[k] += .5f * (Tm[k] - C[k]);
    double loss = 0; int n = 0;
    for (int i = 0; i < j->n; i++) { if (t->cat == 'r' && j->y[i]) continue; int c = t->cat == 'r' ? 0 : j->y[i]; double d = 0; for (int k = 0; k < K; k++) d += fabsf(j->X[(size_t)i * K + k] - C[(size_t)c * K + k]); loss += d / K; n++; }
    loss /= n ? n : 1; usleep(epoch_ms * 1000);
    pthread_mutex_lock(&G);
    t->ep = e; t->curl = loss; if (e == 1 || loss <= t->minl) { t->minl = loss; t->minep = e; }
    *PUSH(t->lg, t->nlg) = (LG){e, now() - t->t0, t->minl, loss, t->minep, e};
    pthread_cond_broadcast(&t->cv); pthread_mutex_unlock(&G);
  }
  pthread_mutex_lock(&G);
  if (!cancel) {
    float* m; int nm; double gmax = 0, bmin = 1e9;
    if (t->cat == 'r') {
      nm = 4 + 2 * K; m = calloc(nm, sizeof(float)); m[0] = 1; m[1] = GR; m[3] = .5; /* per cell range of the good views */
      for (int k = 0; k < K; k++) { m[4 + k] = 1; m[4 + K + k] = 0; }
      for (int i = 0; i < j->n; i++) for (int k = 0; !j->y[i] && k < K; k++) { float x = j->X[(size_t)i * K + k]; m[4 + k] = fminf(m[4 + k], x - .02f); m[4 + K + k] = fmaxf(m[4 + K + k], x + .02f); }
      float* d = malloc(sizeof(float) * K);
      for (int i = 0; i < j->n; i++) { double s = rdev(m + 4, m + 4 + K, j->X + (size_t)i * K, GR, d); if (j->y[i]) bmin = fmin(bmin, s); else gmax = fmax(gmax, s); }
      free(d);
      m[2] = bmin < 1e9 && bmin > gmax ? (gmax + bmin) / 2 : fmin(1, gmax + .5);
      if (!strcmp(Z(tpar(t, "post_processing/red/auto_threshold_on")), "true")) kset(&t->st->ws->p, F("%spost_processing/red/threshold", TP(t)), F("[%g,%g]", m[2], m[2]));
    } else if (t->cat == 'g') {
      nm = 4 + nc * K; m = calloc(nm, sizeof(float)); memcpy(m + 4, C, sizeof(float) * nc * K); double T = 0;
      for (int i = 0; i < j->n; i++) { double d = 0; for (int k = 0; k < K; k++) d += pow(j->X[(size_t)i * K + k] - C[(size_t)j->y[i] * K + k], 2); T += sqrt(d / K) / j->n; }
      m[0] = 2; m[1] = K; m[2] = nc; m[3] = fmax(0.01, T);
    } else {
      nm = 4 + nc; m = calloc(nm, sizeof(float)); double lo = 1, w = 0;
      for (int i = 0; i < j->n; i++) { lo = fmin(lo, j->X[i]); w += j->wd[i] / j->n; }
      for (int c = 0; c < nc; c++) m[4 + c] = C[c];
      m[0] = 3; m[1] = nc; m[2] = 0.85 * lo; m[3] = w > 0 ? w : 16;
    }
    free(t->m); t->m = m; t->nm = nm;
    for (int i = 0; i < t->ncls; i++) free(t->cls[i]);
    free(t->cls); t->cls = j->cls; t->ncls = j->nc; j->cls = 0; j->nc = 0;
    if (t->cat == 'r' && !t->ncls) *PUSH(t->cls, t->ncls) = sdup("defect");
    t->trained = 1; t->needs = 0; t->legacy = 0; inval(t);
    for (int i = 0; i < t->st->nim; i++) fvw(t, t->st->im[i].name, 1)->proc = 1;
    t->st->ws->mod = t->st->ws->modas = 1; logm("info", F("tool %s trained in %d epochs", t->name, t->ep));
  }
  t->canceled = cancel; t->busy = 0; pthread_cond_broadcast(&t->cv); pthread_mutex_unlock(&G);
  free(C); free(Tm); free(cnt); jfree(j);
  for (int i = 0; i < 24; i++) { free(RNG[i]); RNG[i] = 0; }
  return 0;
}

/* ================= base exports ================= */
EX(get_error_message)(U code, void* b) {
  S o = {0}; cs m = code == ecode && *emsg ? emsg : code == 3000 ? "not found" : code == 4000 ? "invalid argument" : code == 6000 ? "the engine is not initialized" : "engine error";
  sa(&o, "<error code=\"%u\">%s", code, E(m));
  if (code == 4500) sa(&o, "<details before=\"%s\" after=\"%s\" expected=\"%s\"/>", E(ebef), E(eaft), E(eexp));
  sa(&o, "</error>"); return outs(b, &o);
}
EX(init_buffer)(void* b) { if (!b) return fail(4000, "null buffer"); memset(b, 0, sizeof(RBuf)); return 0; }
EX(free_buffer)(void* b) { if (!b) return fail(4000, "null buffer"); free(((RBuf*)b)->d); memset(b, 0, sizeof(RBuf)); return 0; }
EX(init_image)(void* p) { if (!p) return fail(4000, "null image"); memset(p, 0, sizeof(RImg)); return 0; }
EX(free_image)(void* p) { if (!p) return fail(4000, "null image"); RImg* m = p; if (m->d) irel(m->d); memset(m, 0, sizeof *m); return 0; }
EX(create_image)(uint32_t w, uint32_t h, uint32_t step, uint32_t dep, void* c0, void* c1, void* c2, void* c3, void* target) {
  void* ch[4] = {c0, c1, c2, c3}; int n = 0; while (n < 4 && ch[n]) n++;
  RImg* m = target; if (!m || !n || !w || !h || dep > 1) return fail(4000, "invalid planar image");
  inew(m, w, h, n, dep, 1); int es = dep ? 2 : 1;
  for (uint32_t y = 0; y < h; y++) for (uint32_t x = 0; x < w; x++) for (int c = 0; c < n; c++) memcpy(m->d + (size_t)y * m->step + ((size_t)x * n + c) * es, (unsigned char*)ch[c] + (size_t)y * step + (size_t)x * es, es);
  return 0;
}
EX(create_planar_image)(void* src, void* c0, void* c1, void* c2, void* c3, uint32_t cstep) {
  RImg* m = src; void* ch[4] = {c0, c1, c2, c3}; if (!iok(m)) return fail(4000, "invalid image"); int es = m->dep ? 2 : 1;
  for (uint32_t c = 0; c < m->c; c++) { if (!ch[c]) return fail(4000, "missing channel %u", c); for (uint32_t y = 0; y < m->h; y++) for (uint32_t x = 0; x < m->w; x++) memcpy((unsigned char*)ch[c] + (size_t)y * cstep + (size_t)x * es, m->d + (size_t)y * m->step + ((size_t)x * m->c + c) * es, es); }
  return 0;
}
EX(load_image)(cs fn, void* img) { size_t n; char* b = rdfile(Z(fn), &n); if (!b) return fail(3000, "cannot read image file '%s'", Z(fn)); U e = idec((unsigned char*)b, n, img, 1); free(b); return e; }
/* ImageFormat: 1 PNG, 2 BMP, 3 JPEG, 4 TIFF, 5 NATIVE, 6 RAW; hints 0 Auto, -1 Invalid, 7 Mono8, 8 Rgb8, 9 Rgba8, 10 Grayscale, 11 NET_IMAGE */
static uint32_t fmtc(U fmt) { return fmt == 7 || fmt == 10 ? 1 : fmt == 8 ? 3 : fmt == 9 ? 4 : 0; }
static void ichan(const RImg* s, RImg* d, uint32_t c, int reg) { /* to c channels (grey, BGR, BGRA) */
  inew(d, s->w, s->h, c, s->dep, reg); int al = s->c == 4 ? 3 : s->c == 2 ? 1 : -1;
  for (uint32_t y = 0; y < s->h; y++) for (uint32_t x = 0; x < s->w; x++) for (uint32_t k = 0; k < c; k++) {
    double v = k == 3 ? (al < 0 ? 1 : chv(s, x, y, al)) : c == 1 ? gpx(s, x, y) : chv(s, x, y, s->c >= 3 ? k : 0);
    unsigned char* p = d->d + (size_t)y * d->step + (size_t)x * bpp(d);
    if (d->dep) ((uint16_t*)p)[k] = (uint16_t)(v * 65535 + .5); else p[k] = (unsigned char)(v * 255 + .5);
  }
}
EX(load_image_from_memory)(void* d, U fmt, void* img) {
  RBuf* b = d; RImg m = {0}, *o = img; if (!b || !b->d || b->n <= 0) return fail(4000, "empty image data");
  if (!fmtc(fmt)) return idec(b->d, b->n, img, 1);
  TRY(idec(b->d, b->n, &m, 0)); if (m.c == fmtc(fmt)) icopy(&m, o, 1); else ichan(&m, o, fmtc(fmt), 1); free(m.d); return 0;
}
static int extfmt(cs f) { cs e = strrchr(Z(f), '.'); return !e ? 5 : !strcasecmp(e, ".png") ? 1 : !strcasecmp(e, ".bmp") ? 2 : 5; }
EX(save_image)(cs fn, void* img) { S o = {0}; TRY(ienc(img, extfmt(fn), &o)); int e = wrfile(Z(fn), o.p, o.n); free(o.p); return e ? fail(1000, "cannot write '%s'", Z(fn)) : 0; }
EX(save_image_to_memory)(void* img, void* b, U fmt) {
  S o = {0}; RImg* m = img, c = {0}; if (fmtc(fmt) && iok(m) && m->c != fmtc(fmt)) { ichan(m, &c, fmtc(fmt), 0); m = &c; }
  U e = ienc(m, fmt == 2 || fmt == 5 || fmt == 6 || (fmt >= 3 && fmt <= 4) ? fmt : 1, &o); free(c.d); return e ? e : outb(b, &o);
}
EX(resource_get_image)(cs id, uintptr_t a, void* b) {
  RImg* out = a > 1 ? (RImg*)a : b; LK;
  for (int i = 0; i < 256; i++) if (RS[i].im.d && !strcmp(RS[i].id, Z(id))) { icopy(&RS[i].im, out, 1); return 0; }
  return fail(3000, "resource '%s' not found", Z(id));
}
/* The version the program's assemblies carry (the Makefile reads 007's AssemblyVersion.Version): the training
   program compares it with its own when it connects to a service. */
EX(version)(void* b) {
  S o = {0}; unsigned v[4] = {0}; sscanf(ENGINE_VERSION, "%u.%u.%u.%u", &v[0], &v[1], &v[2], &v[3]);
  sa(&o, "<version major=\"%u\" minor=\"%u\" revision=\"%u\" build=\"%u\" type=\"stand-in\"/>", v[0], v[1], v[2], v[3]); return outs(b, &o);
}
EX(list_compute_devices)(void* b) { S o = {0}; sa(&o, "<devices/>"); return outs(b, &o); } /* CPU only: no GPU to list */
EX(license_get_info)(void* b) { S o = {0}; sa(&o, "<license type=\"unavailable\" performance_level=\"none\" serial_number=\"\" aod=\"none\"/>"); return outs(b, &o); }
static void cfg(cs c) { for (cs p = Z(c); *p;) { size_t n = strcspn(p, ";,\n"); int v; if (sscanf(p, "epoch_ms=%d", &v) == 1 && v >= 0) epoch_ms = v; p += n + !!p[n]; } }
EX(global_config)(cs c) { LK; cfg(c); logm("info", F("global config %s", Z(c))); return 0; }
EX(initialize2)(int32_t mode, cs dev, int32_t cuda) { LK; inited = 1; cfg(getenv("VENGINE_CONFIG")); logm("info", F("initialized (mode %d, devices '%s', cpu only)", mode, Z(dev))); return 0; }
EX(initialize)(int32_t mode, cs dev) { return raltefen_initialize2(mode, dev, 0); }
EX(initialize_compute_device)(int32_t mode, cs dev) { /* GpuMode: -1 none, 0 single, 1 multiple, 2 auto, 3 force GPU */
  if (!inited) return fail(6000, "the engine is not initialized"); if (mode == 3) return fail(3000, "no GPU compute device (the stand-in computes on the CPU)");
  for (cs p = Z(dev); *p; p++) if (isdigit(*p)) return fail(3000, "compute device '%s' not found (the stand-in has no GPU)", dev); return 0; }
EX(stabilize_compute_device)(int32_t mode) { return inited ? 0 : fail(6000, "the engine is not initialized"); }
static uint64_t optmem;
EX(optimized_gpu_memory)(uint64_t n) { optmem = n; return 0; }
EX(deinitialize)(void) {
  LK; for (int r = 0; r < 2; r++) while (NW[r]) wdrop(WL[r][NW[r] - 1]);
  inited = 0; logm("info", "deinitialized"); return 0;
}
EX(debug_infos)(U sink, cs path) {
  LK; FILE** f = sink == 3 ? &dbgf_ : &logf_;
  if (*f) fclose(*f); *f = 0;
  if (path && *path) { cs d = F("%s", path); char* sl = strrchr((char*)d, '/'); if (sl) { *sl = 0; mkdirs(d); } if (!(*f = fopen(path, "a"))) return fail(1000, "cannot open log file '%s'", path); }
  return 0;
}
EX(read_debug_infos)(void* d, void* b) { RBuf* i = d; S o = {0}; if (i && i->d && i->n > 0) sb(&o, i->d, i->n); return outs(b, &o); }
NI(get_compute_device_runtime_version, void* b)
NI(license_request_update, void* b) /* the stand-in holds no licence: nothing to update */
NI(license_apply_update, cs d)
EX(execute_command)(cs cmd, cs args, void* b) { return fail(5000, "command '%s' is not supported by the engine stand-in", Z(cmd)); }

/* ================= training exports ================= */
#define W_(rt, ws) LK; if (!inited) return fail(6000, "the engine is not initialized"); WS* w = fws(rt, ws); if (!w) return fail(3000, "workspace '%s' is not open", Z(ws))
#define S_(rt, ws, st) W_(rt, ws); Stream* s = fst(w, st); if (!s) return fail(3000, "stream '%s' not found in workspace '%s'", Z(st), w->name)
#define T_(rt, ws, st, to) S_(rt, ws, st); Tool* t = fto(s, to); if (!t) return fail(3000, "tool '%s' not found in stream '%s'", Z(to), s->name)
#define OT_(to) Tool* t = 0; if (to && *to && !(t = fto(s, to))) return fail(3000, "tool '%s' not found in stream '%s'", to, s->name)
#define MOD (w->mod = w->modas = 1)
#define FOR_IMG(f) { U fc_ = fcheck(s, t, f); if (fc_) return fc_; } for (int i_ = 0; i_ < s->nim; i_++) { Img* im = &s->im[i_]; U fe_ = 0; int fm_ = fmatch(s, t, im, f, &fe_); if (fe_) return fe_; if (!fm_) continue;
#define END }
/* filters: terms joined by and/or, "not", parentheses; a term is a state (labeled, trained, ...), an item test
   kind[!][[name='x']] (kind tag|region|feature|match, "!" = labeled, else found), count(item) op n, score op n,
   or field op value (key, name, sets, group, best_tag); values 'quoted' with '' for a quote */
typedef struct { cs f, p, exp; Stream* s; Tool* t; Img* im; View* v; Res* r; int rk, bad; } FP;
static int ferr(FP* q, cs exp) { if (!q->bad) { q->bad = 1; q->exp = exp; } return 0; }
static void fsp(FP* q) { while (isspace((unsigned char)*q->p)) q->p++; }
static int fkw(FP* q, cs w) { fsp(q); size_t n = strlen(w); if (strncasecmp(q->p, w, n) || isalnum((unsigned char)q->p[n]) || q->p[n] == '_') return 0; q->p += n; return 1; }
static int fch(FP* q, char c) { fsp(q); if (*q->p != c) return 0; q->p++; return 1; }
static int fid(FP* q, char* o) { fsp(q); int k = 0; while ((isalnum((unsigned char)*q->p) || *q->p == '_') && k < 63) o[k++] = tolower(*q->p++); o[k] = 0; return k; }
static int fval(FP* q, char* o, size_t n) {
  fsp(q); char c = *q->p; size_t k = 0;
  if (c == '\'' || c == '"') for (q->p++;; q->p++) {
    if (!*q->p) return ferr(q, "a closing quote");
    if (*q->p == c && q->p[1] != c) { q->p++; break; }
    if (*q->p == c) q->p++;
    if (k + 1 < n) o[k++] = *q->p;
  } else { while (*q->p && !isspace((unsigned char)*q->p) && !strchr("()[]", *q->p)) { if (k + 1 < n) o[k++] = *q->p; q->p++; } if (!k) return ferr(q, "a value"); }
  o[k] = 0; return 1;
}
static int fop(FP* q) { static cs ops[] = {"!=", "<=", ">=", "=", "<", ">"}; fsp(q); for (int i = 0; i < 6; i++) if (!strncmp(q->p, ops[i], strlen(ops[i]))) { q->p += strlen(ops[i]); return i + 1; } return 0; }
static int fcmp(int op, double a, double b) { return op == 1 ? a != b : op == 2 ? a <= b : op == 3 ? a >= b : op == 4 ? a == b : op == 5 ? a < b : a > b; }
static int fnum(FP* q, int op, double a) { char b[64]; char* e; if (!fval(q, b, sizeof b)) return 0; double x = strtod(b, &e); return *e ? ferr(q, "a number") : fcmp(op, a, x); }
static Res* fres(FP* q) { if (!q->rk) { q->rk = 1; q->r = q->t ? vres(q->t, q->im) : 0; } return q->r && q->r->ok ? q->r : 0; }
static cs ftop(FP* q) { Res* r = fres(q); return r && q->t->cat == 'g' && r->ntg ? q->t->cls[r->ti[0]] : 0; }
static int fitems(FP* q, int kind, int lab, cs nm) { /* labeled or found items of a kind (0 tag, 1 region, 2 feature, 3 match) */
  View* v = q->v; Tool* t = q->t; int c = 0; Res* r = lab ? 0 : fres(q); if (!t || (lab ? !v || !v->lab : !r)) return 0;
  if (kind == 0 && lab) for (int i = 0; i < v->ntg; i++) c += !nm || !strcmp(v->tg[i], nm);
  else if (kind == 0) { cs b = ftop(q); c = b && (!nm || !strcmp(b, nm)); }
  else if (kind == 1 && lab) for (int i = 0; i < v->nrg; i++) c += !v->rg[i].inner && (!nm || !strcmp(v->rg[i].cls, nm));
  else if (kind == 1) c = t->cat == 'r' && (!nm || (t->ncls && !strcmp(t->cls[0], nm))) ? r->nrg : 0;
  else if (lab) for (int i = 0; kind == 2 && i < v->nft; i++) c += !nm || !strcmp(v->ft[i].id, nm);
  else for (int i = 0; i < r->nft; i++) {
    Feat* e = &r->ft[i]; int m = kind == 2; if (nm && strcmp(e->id, nm)) continue;
    for (int j = 0; !m && v && j < v->nft; j++) m = !strcmp(v->ft[j].id, e->id) && hypot(v->ft[j].x - e->x, v->ft[j].y - e->y) < e->w / 2;
    c += m;
  }
  return c;
}
static int fitem(FP* q, int kind, int* lab, char* nm) { /* [!][[name='x'] or ['x']] after an item kind */
  fsp(q); *lab = *q->p == '!' && q->p[1] != '=' && fch(q, '!'); *nm = 0;
  if (fch(q, '[')) {
    cs at = q->p; char a[64]; if (!fid(q, a) || fop(q) != 4) q->p = at;
    if (!fval(q, nm, 256) || !fch(q, ']')) return ferr(q, "']'");
  }
  return 1;
}
static int ffield(FP* q, cs id, int op, cs val) { /* -1: not a field */
  cs w = F(" %s ", id); Img* im = q->im; int m = 0, k = strstr(" key name filename sample image ", w) ? 1 : strstr(" sets set ", w) ? 2 : strstr(" group ", w) ? 3 : strstr(" best_tag ", w) ? 4 : strstr(" product_set ", w) ? 5 : 0;
  if (!k) return -1; if (op != 1 && op != 4) return ferr(q, "'=' or '!='");
  if (k == 1) m = fkey(q->s, val) == im || !fnmatch(val, im->name, 0);
  else if (k == 2) for (cs z = im->sets; *z;) { size_t n = strcspn(z, "\n"); m |= n == strlen(val) && !strncmp(z, val, n); z += n + !!z[n]; }
  else if (k == 3) m = q->v && !strcmp(q->v->grp, val);
  else if (k == 5) m = !strcmp(Z(im->pset), val);
  else { cs b = ftop(q); m = b && !strcmp(b, val); }
  return m == (op == 4);
}
static int fstate(FP* q, cs id) {
  View* v = q->v; Tool* t = q->t; Res* r;
  if (!strcmp(id, "all")) return 1;
  if (!strcmp(id, "labeled")) return v && v->lab;
  if (!strcmp(id, "trained") || !strcmp(id, "training")) return v && v->train;
  if (!strcmp(id, "validation")) return v && v->valid;
  if (!strcmp(id, "bookmarked")) return v && v->bm;
  if (!strcmp(id, "processed")) return fres(q) != 0;
  if (!strcmp(id, "new")) return !v || (!v->lab && !v->proc);
  if (!strcmp(id, "invalid")) return access(F("%s/images/%s", q->s->ws->path, q->im->file), R_OK) != 0;
  if (!strcmp(id, "good") || !strcmp(id, "bad")) return v && v->lab && t && t->cat == 'r' && (*id == 'b') == (fitems(q, 1, 1, 0) > 0);
  if (!strcmp(id, "unknown")) return (r = fres(q)) && t->cat == 'g' && r->ntg && r->ts[0] < r->thr;
  if (!strcmp(id, "mismatch")) {
    if (!v || !v->lab || !(r = fres(q))) return 0;
    if (t->cat == 'r') return (fitems(q, 1, 1, 0) > 0) != (r->score > r->th2);
    if (t->cat == 'g') { cs b = ftop(q); return !v->ntg || !b || strcmp(v->tg[0], b); }
    return fitems(q, 2, 1, 0) != fitems(q, 2, 0, 0);
  }
  return -1;
}
static int fterm(FP* q) {
  char id[64], val[1024], nm[256]; int lab, op, m; fsp(q); cs at = q->p;
  if (!fid(q, id)) return ferr(q, "a filter term");
  static cs kinds[] = {"tag", "region", "feature", "match"};
  for (int k = 0; k < 4; k++) if (!strcmp(id, kinds[k])) {
    if (!fitem(q, k, &lab, nm)) return 0;
    if ((op = fop(q))) { if (!fval(q, val, sizeof val)) return 0; int c = fitems(q, k, lab, val); return op == 4 ? c > 0 : op == 1 ? !c : ferr(q, "'=' or '!='"); }
    return fitems(q, k, lab, *nm ? nm : 0) > 0;
  }
  if (!strcmp(id, "count")) {
    int k = -1; if (!fch(q, '(') || !fid(q, id)) return ferr(q, "'(' and an item kind");
    for (int i = 0; i < 4; i++) if (!strcmp(id, kinds[i])) k = i;
    if (k < 0) return ferr(q, "tag, region, feature or match");
    if (!fitem(q, k, &lab, nm) || !fch(q, ')')) return ferr(q, "')'");
    if (!(op = fop(q))) return ferr(q, "a comparison");
    return fnum(q, op, fitems(q, k, lab, *nm ? nm : 0));
  }
  if (!strcmp(id, "score")) { Res* r = fres(q); if (!(op = fop(q))) return ferr(q, "a comparison"); int m = fnum(q, op, r ? r->score : NAN); return r && m; }
  if ((op = fop(q)) && !fval(q, val, sizeof val)) return 0;
  if ((m = op ? ffield(q, id, op, val) : fstate(q, id)) < 0) { q->p = at; return ferr(q, "a filter term"); }
  return m;
}
static int fexpr(FP* q);
static int funary(FP* q) {
  if (fkw(q, "not")) return !funary(q);
  if (fch(q, '(')) { int m = fexpr(q); if (!fch(q, ')')) return ferr(q, "')'"); return m; }
  return fterm(q);
}
static int fand(FP* q) { int m = funary(q); while (!q->bad && fkw(q, "and")) m &= funary(q); return m; }
static int fexpr(FP* q) { int m = fand(q); while (!q->bad && fkw(q, "or")) m |= fand(q); return m; }
static int fmatch(Stream* s, Tool* t, Img* im, cs f, U* err) {
  FP q = {Z(f), Z(f), 0, s, t, im, t ? vget(t, im) : 0}; fsp(&q); if (!*q.p) return 1;
  int m = fexpr(&q); fsp(&q); if (!q.bad && *q.p) ferr(&q, "'and', 'or' or the end");
  if (!q.bad) return m;
  snprintf(ebef, sizeof ebef, "%.*s", (int)(q.p - q.f), q.f); snprintf(eaft, sizeof eaft, "%s", q.p); snprintf(eexp, sizeof eexp, "%s", q.exp);
  *err = fail(4500, "cannot parse filter '%s'", q.f); return 0;
}
static U fcheck(Stream* s, Tool* t, cs f) { Img dm = {.name = "", .file = "", .sets = ""}; U e = 0; fmatch(s, t, &dm, f, &e); return e; } /* syntax, even with no image */
EX(training_list_workspaces)(void* b) { LK; if (!inited) return fail(6000, "the engine is not initialized"); S o = {0}; xwslist(&o, 0); return outs(b, &o); }
EX(training_create_workspace)(cs name, cs path) {
  LK; if (!inited) return fail(6000, "the engine is not initialized");
  if (!name || !*name || !path || !*path) return fail(4000, "workspace name and path must not be empty");
  if (fws(0, name)) return fail(5000, "workspace '%s' is already open", name);
  WS tmp = {.path = (char*)path}; if (*versions(&tmp)) return fail(5000, "a workspace already exists in '%s'", path);
  WS* w = wnew(0, name, path); U e = wsave(w, 0); if (e) wdrop(w); return e;
}
EX(training_open_workspace)(cs name, cs path, U rec) { LK; if (!inited) return fail(6000, "the engine is not initialized"); if (!name || !path) return fail(4000, "no workspace name or path"); return wopen(name, path, rec); }
EX(training_close_workspace)(cs name, U discard) { W_(0, name); if (discard) unlink(vfile(w, w->ver, 1)); wdrop(w); return 0; }
EX(training_save_workspace)(cs name, U flag) { W_(0, name); return wsave(w, flag == 1); }
EX(training_save_workspace2)(cs name, U flag, void (*cb)(void)) { W_(0, name); TRY(wsave(w, flag == 1)); if (cb) cb(); return 0; }
EX(training_workspace_save_new_version)(cs name) { W_(0, name); cs v = versions(w); int mx = w->ver; for (cs p = v; *p; p += strcspn(p, ";") + !!p[strcspn(p, ";")]) if (atoi(p) > mx) mx = atoi(p); w->ver = mx + 1; return wsave(w, 0); }
EX(training_workspace_switch_version)(cs name, int32_t v) {
  W_(0, name); struct stat st; if (stat(vfile(w, v, 0), &st)) return fail(3000, "workspace '%s' has no version %d", w->name, v);
  TRY(wread(w, v, 0)); cs c = F("%d", v); wrfile(F("%s/current", w->path), c, strlen(c)); return 0;
}
EX(training_workspace_delete_current_version)(cs name) {
  W_(0, name); cs v = versions(w); int best = -1;
  for (cs p = v; *p; p += strcspn(p, ";") + !!p[strcspn(p, ";")]) if (atoi(p) != w->ver && atoi(p) > best) best = atoi(p);
  if (best < 0) return fail(5000, "cannot delete the only version of workspace '%s'", w->name);
  unlink(vfile(w, w->ver, 0)); unlink(vfile(w, w->ver, 1)); TRY(wread(w, best, 0)); cs c = F("%d", best); wrfile(F("%s/current", w->path), c, strlen(c)); return 0;
}
EX(training_workspace_delete_later_version)(cs name, int32_t v) {
  W_(0, name); if (v <= w->ver) return fail(4000, "version %d is not later than the current version %d", v, w->ver);
  return unlink(vfile(w, v, 0)) ? fail(3000, "workspace '%s' has no version %d", w->name, v) : 0;
}
static U arout(WS* w, int imgs, cs path, void* b, int run) {
  for (int i = 0; run && i < w->ns; i++) for (int j = 0; j < w->s[i]->nt; j++) if (!w->s[i]->t[j]->trained) return fail(5000, "tool '%s' is not trained: a runtime workspace needs trained tools", w->s[i]->t[j]->name);
  S a = {0}; arws(w, imgs, &a); if (b) return outb(b, &a); int e = wrfile(path, a.p, a.n); free(a.p); return e ? fail(1000, "cannot write '%s'", Z(path)) : 0; }
EX(training_export_workspace_to_file)(cs name, cs path, int32_t imgs) { W_(0, name); if (!path || !*path) return fail(4000, "no export path"); return arout(w, imgs, path, 0, 0); }
EX(training_export_workspace_to_memory)(cs name, int32_t imgs, void* b) { W_(0, name); return arout(w, imgs, 0, b, 0); }
EX(training_export_runtime_workspace_to_file)(cs name, cs path) { /* a path without extension gets ".vrws" */
  W_(0, name); if (!path || !*path) return fail(4000, "no export path"); cs bn = strrchr(path, '/'); char p[4200];
  snprintf(p, sizeof p, "%s%s", path, strchr(bn ? bn : path, '.') ? "" : ".vrws"); return arout(w, 0, p, 0, 1);
}
EX(training_export_runtime_workspace_to_file2)(cs name, cs path, cs opt) { return raltefen_training_export_runtime_workspace_to_file(name, path); }
EX(training_export_runtime_workspace_to_memory)(cs name, void* b) { W_(0, name); return arout(w, 0, 0, b, 1); }
EX(training_export_runtime_workspace_to_memory2)(cs name, void* b, cs opt) { return raltefen_training_export_runtime_workspace_to_memory(name, b); }
EX(training_import_workspace_from_file)(cs name, cs path, cs arc) {
  LK; if (!inited) return fail(6000, "the engine is not initialized"); if (!name || !*name || !path || !*path) return fail(4000, "workspace name and path must not be empty");
  size_t n; char* a = rdfile(Z(arc), &n); if (!a) return fail(3000, "cannot read '%s'", Z(arc));
  U e = arimport(name, path, a, n); free(a); return e;
}
EX(training_import_workspace_from_memory)(cs name, cs path, void* d) {
  LK; if (!inited) return fail(6000, "the engine is not initialized"); RBuf* b = d; if (!b || !b->d || !name || !*name || !path || !*path) return fail(4000, "no workspace data, name or path");
  return arimport(name, path, b->d, b->n);
}
EX(training_workspace_add_stream)(cs ws, cs name) {
  W_(0, ws); if (!name || !*name || strchr(name, '/')) return fail(4000, "invalid stream name '%s'", Z(name));
  if (fst(w, name)) return fail(5000, "stream '%s' already exists", name);
  snew(w, name); MOD; return 0;
}
EX(training_workspace_remove_stream)(cs ws, cs st) {
  S_(0, ws, st); for (int i = 0; i < w->ns; i++) if (w->s[i] == s) { DEL(w->s, w->ns, i); break; }
  kdelpre(&w->p, F("streams/%s/", s->name)); sfree(s); MOD; return 0;
}
EX(training_workspace_rename_stream)(cs ws, cs st, cs nn) {
  S_(0, ws, st); if (!nn || !*nn || strchr(nn, '/')) return fail(4000, "invalid stream name '%s'", Z(nn));
  if (fst(w, nn)) return fail(5000, "stream '%s' already exists", nn);
  kren(&w->p, F("streams/%s/", s->name), F("streams/%s/", nn)); setstr(&s->name, nn); MOD; return 0;
}
EX(training_workspace_list_streams)(cs ws, void* b) { W_(0, ws); S o = {0}; xstreams(&o, w); return outs(b, &o); }
EX(training_stream_sample_mode)(cs ws, cs st, cs rx, int32_t fw) { S_(0, ws, st); if (fw < 1) return fail(4000, "frame window must be at least 1"); setstr(&s->rx, rx); s->fw = fw; MOD; return 0; }
EX(training_stream_set_sample_title)(cs ws, cs st, int32_t i, cs title) { S_(0, ws, st); if (i < 0) return fail(4000, "negative sample index"); kset(&s->tit, F("%d", i), title); MOD; return 0; }
EX(training_stream_add_tool)(cs ws, cs st, cs name, cs parent, cs type) {
  S_(0, ws, st); if (!name || !*name || strchr(name, '/')) return fail(4000, "invalid tool name '%s'", Z(name));
  if (fto(s, name)) return fail(5000, "tool '%s' already exists", name);
  if (parent && *parent && !fto(s, parent)) return fail(3000, "parent tool '%s' not found", parent);
  if (!tcat(type)) return fail(4000, "unknown tool type '%s'", Z(type));
  Tool* t = tnew(s, name, parent, type); tdefaults(t); kset(&w->p, F("%stool_type", TP(t)), type); MOD; return 0;
}
static void tdel(Stream* s, Tool* t) {
  for (int i = s->nt - 1; i >= 0; i--) if (s->t[i] != t && !strcmp(s->t[i]->parent, t->name)) { tdel(s, s->t[i]); i = s->nt; }
  tstop(t); kdelpre(&s->ws->p, TP(t));
  for (int i = 0; i < s->nt; i++) if (s->t[i] == t) { DEL(s->t, s->nt, i); break; }
  tfree(t);
}
EX(training_stream_remove_tool)(cs ws, cs st, cs to) { T_(0, ws, st, to); tdel(s, t); MOD; return 0; }
EX(training_stream_rename_tool)(cs ws, cs st, cs to, cs nn) {
  T_(0, ws, st, to); if (!nn || !*nn || strchr(nn, '/')) return fail(4000, "invalid tool name '%s'", Z(nn));
  if (fto(s, nn)) return fail(5000, "tool '%s' already exists", nn);
  kren(&w->p, TP(t), F("streams/%s/tools/%s/", s->name, nn));
  for (int i = 0; i < s->nt; i++) if (!strcmp(s->t[i]->parent, t->name)) setstr(&s->t[i]->parent, nn);
  setstr(&t->name, nn); MOD; return 0;
}
EX(training_stream_list_tools)(cs ws, cs st, void* b) { S_(0, ws, st); S o = {0}; xtree(&o, s); return outs(b, &o); }
EX(training_stream_move_tool)(cs ws, cs st, cs to, cs np) {
  T_(0, ws, st, to); Tool* p = np && *np ? fto(s, np) : 0;
  if (np && *np && !p) return fail(3000, "tool '%s' not found", np);
  if (p && isanc(t, p)) return fail(4000, "cannot move tool '%s' below itself", t->name);
  setstr(&t->parent, np); MOD; return 0;
}
static int ttype(cs d, char* ty) { /* the type: the fourth field of the "t" record, empty fields (a top-level tool's parent) kept */
  cs p = d; for (int k = 0; k < 3 && p; k++) if ((p = strchr(p, '\t'))) p++;
  return !strncmp(d, "t\t", 2) && p && sscanf(p, "%127[^\t]", ty) == 1;
}
static U timport(Tool* t, const char* d, size_t n) { /* replace a tool's content with an exported one */
  if (n < 7 || memcmp(d, "VTOOL1\n", 7)) return fail(4000, "not an exported tool");
  char* txt = strndup(d + 7, n - 7); char ty[128] = ""; ttype(txt, ty);
  if (tcat(ty) != t->cat) { free(txt); return fail(4000, "exported tool is of type '%s', not '%s'", ty, t->type); }
  for (int i = 0; i < t->nv; i++) vfree(&t->v[i]);
  for (int i = 0; i < t->ncls; i++) free(t->cls[i]);
  t->nv = t->ncls = t->nlg = t->nm = 0; free(t->m); t->m = 0; kfree(&t->col);
  rws(t->st->ws, txt, t->st, t); free(txt); tdefaults(t); kset(&t->st->ws->p, F("%stool_type", TP(t)), t->type); return 0;
}
static char* texport(Tool* t, size_t* n) { size_t k; char* b = serial(0, 0, t, &k); char* o = malloc(k + 7); memcpy(o, "VTOOL1\n", 7); memcpy(o + 7, b, k); free(b); *n = k + 7; return o; }
EX(training_stream_clone_tool)(cs ws, cs st, cs to, cs nn) {
  T_(0, ws, st, to); if (!nn || !*nn || fto(s, nn)) return fail(fto(s, Z(nn)) ? 5000 : 4000, "cannot clone to '%s'", Z(nn));
  size_t n; char* d = texport(t, &n); Tool* c = tnew(s, nn, t->parent, t->type); U e = timport(c, d, n); free(d); MOD; return e;
}
EX(training_tool_export_to_memory)(cs ws, cs st, cs to, void* b) { T_(0, ws, st, to); S o = {0}; o.p = texport(t, &o.n); o.c = o.n; sb(&o, "", 0); return outb(b, &o); }
EX(training_tool_export_to_file)(cs ws, cs st, cs to, cs fn) { T_(0, ws, st, to); size_t n; char* d = texport(t, &n); int e = wrfile(Z(fn), d, n); free(d); return e ? fail(1000, "cannot write '%s'", Z(fn)) : 0; }
EX(training_tool_import_from_memory)(cs ws, cs st, cs to, void* d) { T_(0, ws, st, to); RBuf* b = d; if (!b || !b->d) return fail(4000, "no tool data"); if (t->busy) return fail(5000, "tool '%s' is busy", t->name); MOD; return timport(t, b->d, b->n); }
EX(training_tool_import_from_file)(cs ws, cs st, cs to, cs fn) {
  T_(0, ws, st, to); size_t n; char* d = rdfile(Z(fn), &n); if (!d) return fail(3000, "cannot read '%s'", Z(fn));
  if (t->busy) { free(d); return fail(5000, "tool '%s' is busy", t->name); }
  U e = timport(t, d, n); free(d); MOD; return e;
}
EX(training_validate_tool)(cs ws, cs st, cs to, void* d, void* b) {
  T_(0, ws, st, to); RBuf* i = d; char ty[128] = ""; int ok = i && i->d && i->n > 7 && !memcmp(i->d, "VTOOL1\n", 7) && ttype((char*)i->d + 7, ty) && tcat(ty) == t->cat;
  S o = {0}; sa(&o, "<validation><result>%d</result></validation>", ok); return outs(b, &o);
}
/* parameters */
static void psetk(WS* w, cs rel, cs val) {
  kset(&w->p, rel, val); w->mod = w->modas = 1; char s[512], t[512];
  if (sscanf(rel, "streams/%511[^/]/tools/%511[^/]", s, t) == 2) { Stream* st = fst(w, s); Tool* tl = st ? fto(st, t) : 0; if (tl) { inval(tl); if (strstr(rel, "/training_parameters/")) tl->needs = 1; if (!strcmp(rel, F("%stool_type", TP(tl)))) setstr(&tl->type, val); } }
}
static U pset(int rt, cs path, cs val) {
  cs rel; WS* w = pws(rt, path, &rel); if (!w) return fail(3000, "no open workspace for parameter '%s'", Z(path));
  rel = pnorm(rel); if (!*rel) return fail(4000, "parameter path '%s' names no parameter", Z(path));
  char s[512]; if (sscanf(rel, "streams/%511[^/]", s) == 1 && !fst(w, s)) return fail(3000, "stream '%s' not found", s);
  char t[512]; Tool* tl = 0; if (sscanf(rel, "streams/%511[^/]/tools/%511[^/]", s, t) == 2 && !(tl = fto(fst(w, s), t))) return fail(3000, "tool '%s' not found", t);
  if (tl && !strcmp(rel, F("%stool_type", TP(tl))) && tcat(val) != tl->cat) return fail(4000, "tool '%s' cannot become a '%s' tool", t, Z(val));
  psetk(w, rel, val); return 0;
}
EX(training_get_parameter)(cs path, void* b) { LK; if (!inited) return fail(6000, "the engine is not initialized"); S o = {0}; U e = pget(0, path, &o); if (e) { free(o.p); return e; } return outs(b, &o); }
EX(training_set_parameter)(cs path, cs val) { LK; if (!inited) return fail(6000, "the engine is not initialized"); return pset(0, path, val); }
EX(training_list_parameters)(cs path, int32_t depth, void* b) { LK; if (!inited) return fail(6000, "the engine is not initialized"); S o = {0}; TRY(xparams(&o, 0, path)); return outs(b, &o); }
EX(training_tool_get_parameter)(cs ws, cs st, cs to, cs p, void* b) { T_(0, ws, st, to); return raltefen_training_get_parameter(F("workspaces/%s/%s%s", w->name, TP(t), Z(p)), b); }
EX(training_tool_set_parameter)(cs ws, cs st, cs to, cs p, cs v) { T_(0, ws, st, to); return pset(0, F("workspaces/%s/%s%s", w->name, TP(t), Z(p)), v); }
EX(training_tool_list_parameters)(cs ws, cs st, cs to, void* b) { T_(0, ws, st, to); return raltefen_training_list_parameters(F("workspaces/%s/%s", w->name, TP(t)), -1, b); }
EX(training_tool_update_parameters)(cs ws, cs st, cs to) { T_(0, ws, st, to); trefresh(t); return 0; }
/* images */
static U addimg(WS* w, Stream* s, const RImg* px, cs name, cs* added) {
  if (!iok(px)) return fail(4000, "invalid image");
  char nm[1024]; snprintf(nm, sizeof nm, "%s", name && *name ? name : "image");
  for (int k = 1; fimi(s, nm) >= 0; k++) { cs dot = strrchr(Z(name), '.'); int bl = dot ? (int)(dot - name) : (int)strlen(Z(name)); snprintf(nm, sizeof nm, "%.*s_%d%s", bl, name && *name ? name : "image", k, dot ? dot : ""); }
  Img m = {0}; m.name = sdup(nm); uuid(m.file); strcat(m.file, ".vimg"); m.w = px->w; m.h = px->h; m.c = px->c; m.dep = px->dep; m.added = now(); m.sets = sdup(""); m.pset = sdup("");
  icopy(px, &m.px, 0); S o = {0}; ienc(&m.px, 5, &o); mkdirs(F("%s/images", w->path));
  int e = wrfile(F("%s/images/%s", w->path, m.file), o.p, o.n); free(o.p);
  if (e) { free(m.name); free(m.sets); free(m.px.d); return fail(1000, "cannot store image in '%s'", w->path); }
  *PUSH(s->im, s->nim) = m; w->mod = w->modas = 1; if (added) *added = s->im[s->nim - 1].name;
  return 0;
}
EX(training_stream_add_image)(cs ws, cs st, void* img, cs name, void* b) { S_(0, ws, st); cs nm; TRY(addimg(w, s, img, name, &nm)); S o = {0}; sa(&o, "%s", nm); return b ? outs(b, &o) : (free(o.p), 0); }
EX(training_stream_add_image_to_database)(cs ws, cs st, void* img, cs name) { return raltefen_training_stream_add_image(ws, st, img, name, 0); }
EX(training_stream_add_encoded_image)(cs ws, cs st, void* d, cs name, void* b) {
  RBuf* i = d; RImg m = {0}; if (!i || !i->d || i->n <= 0) return fail(4000, "empty image data");
  LK; TRY(idec(i->d, i->n, &m, 0)); U e = raltefen_training_stream_add_image(ws, st, &m, name, b); free(m.d); return e;
}
EX(training_stream_add_image_from_memory)(cs ws, cs st, void* d, cs name) { return raltefen_training_stream_add_encoded_image(ws, st, d, name, 0); }
static void imgdel(Stream* s, int i) {
  for (int k = 0; k < s->nt; k++) { Tool* t = s->t[k]; for (int j = t->nv - 1; j >= 0; j--) if (!strcmp(t->v[j].img, s->im[i].name)) { vfree(&t->v[j]); DEL(t->v, t->nv, j); } }
  free(s->im[i].name); free(s->im[i].sets); free(s->im[i].pset); free(s->im[i].px.d); DEL(s->im, s->nim, i);
}
EX(training_stream_remove_images)(cs ws, cs st, cs to, cs f) {
  S_(0, ws, st); OT_(to); TRY(fcheck(s, t, f)); int* del = calloc(s->nim + 1, sizeof(int));
  for (int i_ = 0; i_ < s->nim; i_++) { U fe = 0; del[i_] = fmatch(s, t, &s->im[i_], f, &fe); if (fe) { free(del); return fe; } }
  for (int i = s->nim - 1; i >= 0; i--) if (del[i]) imgdel(s, i);
  free(del); MOD; return 0;
}
EX(training_stream_rename_images)(cs ws, cs st, cs to, cs f, cs pre, U mode) {
  S_(0, ws, st); OT_(to); int k = 0;
  FOR_IMG(f)
    char nm[1024], r[40]; uuid(r);
    if (mode == 1) snprintf(nm, sizeof nm, "%s%d", Z(pre), k); else if (mode == 2) snprintf(nm, sizeof nm, "%s%.8s", Z(pre), r); else snprintf(nm, sizeof nm, "%s%s", Z(pre), im->name);
    k++; if (fimi(s, nm) >= 0) continue;
    for (int q = 0; q < s->nt; q++) { View* v = fvw(s->t[q], im->name, 0); if (v) setstr(&v->img, nm); }
    setstr(&im->name, nm);
  END
  MOD; return 0;
}
static U imgout(Stream* s, cs key, int width, void* out) { Img* im = fkey(s, key); if (!im) return fail(3000, "image '%s' not found", Z(key)); TRY(ipx(im, s->ws)); iscale(&im->px, out, width, 1); return 0; }
EX(training_stream_get_image)(cs ws, cs st, cs key, int32_t width, void* out) { S_(0, ws, st); return imgout(s, key, width, out); }
EX(training_stream_get_sample_image)(cs ws, cs st, cs key, cs fmt, int32_t width, void* out) { S_(0, ws, st); return imgout(s, key, width, out); }
EX(training_tool_get_image)(cs ws, cs st, cs to, cs key, int32_t width, void* out) { T_(0, ws, st, to); return imgout(s, key, width, out); }
EX(training_tool_get_sample_image)(cs ws, cs st, cs to, cs key, cs fmt, int32_t width, void* out) { S_(0, ws, st); OT_(to); return imgout(s, key, width, out); }
static void setmod(char** sets, cs set, int add) {
  S o = {0}; int has = 0;
  for (cs z = *sets; *z;) { size_t n = strcspn(z, "\n"); int eq = n == strlen(set) && !strncmp(z, set, n); has |= eq; if (!eq) sa(&o, "%s%.*s", o.n ? "\n" : "", (int)n, z); z += n + !!z[n]; }
  if (add) sa(&o, "%s%s", o.n ? "\n" : "", set); free(*sets); *sets = o.p ? o.p : sdup("");
}
EX(training_stream_add_samples_to_set)(cs ws, cs st, cs to, cs f, cs set) { S_(0, ws, st); OT_(to); if (!set || !*set) return fail(4000, "empty set name"); FOR_IMG(f) setmod(&im->sets, set, 1); END MOD; return 0; }
EX(training_stream_remove_samples_from_set)(cs ws, cs st, cs to, cs f, cs set) { S_(0, ws, st); OT_(to); FOR_IMG(f) setmod(&im->sets, Z(set), 0); END MOD; return 0; }
EX(training_stream_change_set_color)(cs ws, cs st, cs set, cs col) { S_(0, ws, st); kset(&s->setc, Z(set), col); MOD; return 0; }
/* database views */
typedef struct { int i; double v; } SV;
EX(training_tool_list_database)(cs ws, cs st, cs to, cs f, cs sort, int32_t desc, void* b) { /* callers pass 0 for ascending */
  S_(0, ws, st); OT_(to); SV* a = 0; int n = 0, by = -1; char sk[64]; snprintf(sk, sizeof sk, "%s", Z(sort)); static cs keys[] = {"", "score", "added", "difficulty", "key", "name"};
  for (char* e = sk + strlen(sk); e > sk && isspace((unsigned char)e[-1]);) *--e = 0;
  cs k0 = sk + strspn(sk, " \t"); for (int i = 0; i < 6; i++) if (!strcasecmp(k0, keys[i])) by = i > 3 ? 0 : i;
  if (by < 0) { snprintf(ebef, sizeof ebef, "%s", ""); snprintf(eaft, sizeof eaft, "%s", Z(sort)); snprintf(eexp, sizeof eexp, "a sort key (score, added, difficulty)"); return fail(4500, "cannot parse sort expression '%s'", Z(sort)); }
  FOR_IMG(f) SV* e = PUSH(a, n); e->i = i_; Res* r = t && (by == 1 || by == 3) ? vres(t, im) : 0; r = r && r->ok ? r : 0;
    e->v = by == 2 ? im->added : !by ? 0 : !r ? NAN : by == 1 ? r->score : t->cat == 'g' ? r->unc : t->cat == 'r' ? -fabs(r->score - r->th2) : -r->score; END
  for (int i = 1; i < n; i++) for (int j = i; j > 0; j--) {
    SV *x = &a[j - 1], *y = &a[j]; int c = by ? (isnan(x->v) ? !isnan(y->v) : isnan(y->v) ? -1 : (x->v > y->v) - (x->v < y->v)) : strcmp(s->im[x->i].name, s->im[y->i].name);
    if (desc && !isnan(x->v) && !isnan(y->v)) c = -c;
    if (c <= 0) break; SV q = *x; *x = *y; *y = q;
  }
  S o = {0}; sa(&o, "<database filtered_views=\"%d\" scanning=\"false\">", n);
  for (int i = 0; i < n; i++) {
    Img* im = &s->im[a[i].i]; sa(&o, "<view key=\"%s[0][0]\" size=\"%ux%u\" image_size=\"%ux%u\"", E(im->name), im->w, im->h, im->w, im->h);
    if (by && !isnan(a[i].v)) sa(&o, " sort_value=\"%.6f\"", a[i].v);
    sa(&o, "/>");
  }
  sa(&o, "</database>"); free(a); return outs(b, &o);
}
static void lcount(Tool* t, View* v, Res* r, cs k, double* lab, double* fnd) { /* labeled / found instances of class k in a view */
  *lab = *fnd = 0; int ok = r && r->ok;
  if (t->cat == 'r') { for (int i = 0; v && i < v->nrg; i++) if (!v->rg[i].inner && !strcmp(v->rg[i].cls, k)) { *lab = 1; break; } *fnd = ok && r->nrg && t->ncls && !strcmp(t->cls[0], k); }
  else if (t->cat == 'g') { for (int i = 0; v && i < v->ntg; i++) *lab += !strcmp(v->tg[i], k); *fnd = ok && r->ntg && !strcmp(t->cls[r->ti[0]], k); }
  else { for (int i = 0; v && i < v->nft; i++) *lab += !strcmp(v->ft[i].id, k); for (int i = 0; ok && i < r->nft; i++) *fnd += !strcmp(r->ft[i].id, k); }
}
static int pstrained(Stream* s, Tool* t, cs set) { /* the tool was trained with views of the product set */
  for (int i = 0; t && t->trained && i < s->nim; i++) { View* v = vget(t, &s->im[i]); if (v && v->lab && v->train && !strcmp(Z(s->im[i].pset), set)) return 1; }
  return 0;
}
static int dcmp(const void* a, const void* b) { double x = *(const double*)a, y = *(const double*)b; return (x > y) - (x < y); }
typedef struct { double* a; int n, p[3]; } Sc; /* ascending scores, their predictions good, inter, bad */
static double auc(Sc* n, Sc* p) { /* ROC area: how often a positive scores above a negative (Mann-Whitney), NAN without both */
  double u = 0; for (int i = 0; i < n->n; i++) for (int j = 0; j < p->n; j++) u += (p->a[j] > n->a[i]) + .5 * (p->a[j] == n->a[i]);
  return n->n && p->n ? u / n->n / p->n : NAN;
}
static void xscores(S* o, cs el, Stream* s, Tool* t, int* sel, int nv, cs k, int bad, Sc* out) { /* scores of the labeled good views (bad: with a region of class k, of any class for 0; 2: the view's score for each such region, the results have none for a labeled one), ascending, and their predictions against the threshold */
  double* a = 0; int n = 0, p[3] = {0};
  for (int i = 0; i < nv; i++) {
    View* v = vget(t, &s->im[sel[i]]); Res* r = vres(t, &s->im[sel[i]]); int any = 0, hk = 0; if (!v || !v->lab || !r || !r->ok) continue;
    for (int j = 0; j < v->nrg; j++) if (!v->rg[j].inner) { any = 1; hk += !k || !strcmp(v->rg[j].cls, k); }
    for (int m = bad ? bad > 1 ? hk : !!hk : !any; m > 0; m--) { *PUSH(a, n) = r->score; p[r->score < r->thr ? 0 : r->score > r->th2 ? 2 : 1]++; }
  }
  qsort(a, n, sizeof *a, dcmp);
  sa(o, "<%s count=\"%d\" range=\"[%.6f,%.6f]\" pred_good=\"%d\" pred_inter=\"%d\" pred_bad=\"%d\">", el, n, n ? a[0] : 0, n ? a[n - 1] : 0, p[0], p[1], p[2]);
  for (int i = 0; i < n; i++) sa(o, "%s%.6f", i ? " " : "", a[i]);
  sa(o, "</%s>", el); if (out) *out = (Sc){a, n, {p[0], p[1], p[2]}}; else free(a);
}
EX(training_tool_get_database_summary)(cs ws, cs st, cs to, cs opt, void* b) {
  S_(0, ws, st); OT_(to); char** cl = 0; int nc = 0; S o = {0};
  for (int i = 0; t && i < t->ncls; i++) *PUSH(cl, nc) = t->cls[i];
  for (int i = 0; t && i < t->nv; i++) {
    View* v = &t->v[i]; int n = v->nrg + v->ntg + v->nft;
    for (int j = 0; j < n; j++) {
      cs k = j < v->nrg ? v->rg[j].cls : j < v->nrg + v->ntg ? v->tg[j - v->nrg] : v->ft[j - v->nrg - v->ntg].id; int f = 0;
      for (int q = 0; q < nc; q++) f |= !strcmp(cl[q], k);
      if (!f) *PUSH(cl, nc) = (char*)k;
    }
  }
  int nv = 0, ntr = 0, nlab = 0, nval = 0, *sel = 0; KVs sets = {0}, grps = {0}, ps = {0};
  FOR_IMG(opt) View* v = t ? vget(t, im) : 0; *PUSH(sel, nv) = i_; ntr += v && v->lab && v->train; nlab += v && v->lab; nval += v && v->valid;
    if (v && *v->grp) kset(&grps, v->grp, F("%d", atoi(Z(kget(&grps, v->grp))) + 1));
    if (*Z(im->pset)) kset(&ps, im->pset, F("%d", atoi(Z(kget(&ps, im->pset))) + 1));
    for (cs z = im->sets; *z;) { size_t n = strcspn(z, "\n"); cs k = F("%.*s", (int)n, z); kset(&sets, k, F("%d", atoi(Z(kget(&sets, k))) + 1)); z += n + !!z[n]; } END
  sa(&o, "<database_summary filter=\"%s\"><tool type=\"%s\" exclusive=\"%s\" supervised_mode=\"%s\"/><counts views=\"%d\" trained=\"%d\" labeled=\"%d\" validation=\"%d\" invalid=\"0\">",
     E(opt), t ? E(t->type) : "", TF(t && t->cat == 'g'), TF(t && t->cat == 'r' && !strcasecmp(Z(tpar(t, "training/mode")), "supervised")), nv, ntr, nlab, nval);
  for (int i = 0; i < sets.n; i++) sa(&o, "<set name=\"%s\" count=\"%s\" color=\"%s\"/>", E(sets.a[i].k), sets.a[i].v, E(kget(&s->setc, sets.a[i].k)));
  for (int i = 0; i < grps.n; i++) sa(&o, "<group name=\"%s\" count=\"%s\"/>", E(grps.a[i].k), grps.a[i].v); kfree(&grps);
  sa(&o, "</counts><training_set filter=\"\" count=\"%g\"/>", nlab ? (double)ntr / nlab : 0); kfree(&sets);
  double T[5] = {0}, A[3] = {0}, au = 0; int na = 0; S fm = {0}, tg = {0}; /* found trained labeled notclassified tp; fm: the same counts as Blue feature metrics; tg: the tags; au: Green ROC area, the mean over classes of a class's scores on its labeled views against the others' */
  for (int q = 0; q < nc; q++) {
    double c[5] = {0}; Sc g[2] = {0};
    for (int i = 0; i < nv; i++) {
      View* v = vget(t, &s->im[sel[i]]); Res* r = vres(t, &s->im[sel[i]]); double l, f; lcount(t, v, r, cl[q], &l, &f);
      for (int j = 0; t->cat == 'g' && v && v->lab && r && r->ok && j < r->ntg; j++) if (!strcmp(t->cls[r->ti[j]], cl[q])) *PUSH(g[l > 0].a, g[l > 0].n) = r->ts[j];
      c[0] += f; c[1] += v && v->train ? l : 0; c[2] += l; c[3] += r ? 0 : l; c[4] += fmin(l, f);
    }
    double rc = c[2] ? c[4] / c[2] : 0, pr = c[0] ? c[4] / c[0] : 0, fs = rc + pr > 0 ? 2 * rc * pr / (rc + pr) : 0;
    cs at = F("found=\"%g\" trained=\"%g\" labeled=\"%g\" not_classified=\"%g\" recall=\"%.4f\" precision=\"%.4f\" f-score=\"%.4f\"/>", c[0], c[1], c[2], c[3], rc, pr, fs);
    double x = auc(&g[0], &g[1]); if (!isnan(x)) { au += x; na++; } free(g[0].a); free(g[1].a);
    sa(&tg, "<tag name=\"%s\" color=\"%s\" %s", E(cl[q]), E(tcol(t, cl[q])), at); sa(&fm, "<feature name=\"%s\" %s", E(cl[q]), at);
    for (int i = 0; i < 5; i++) T[i] += c[i];
    A[0] += rc / nc; A[1] += pr / nc; A[2] += fs / nc;
  }
  double rc = T[2] ? T[4] / T[2] : 0, pr = T[0] ? T[4] / T[0] : 0;
  cs tot = F("<total found=\"%g\" trained=\"%g\" labeled=\"%g\" not_classified=\"%g\" recall=\"%.4f\" precision=\"%.4f\" f-score=\"%.4f\"/>", T[0], T[1], T[2], T[3], rc, pr, rc + pr > 0 ? 2 * rc * pr / (rc + pr) : 0);
  cs avg = F("<avg not_classified=\"%g\" recall=\"%.4f\" precision=\"%.4f\" f-score=\"%.4f\"/>", nc ? T[3] / nc : 0, A[0], A[1], A[2]);
  sa(&o, "<tags%s>%s%s%s</tags>", na ? F(" auc=\"%.4f\"", au / na) : "", Z(tg.p), tot, avg); free(tg.p);
  if (t && t->cat == 'b') sa(&o, "<feature_metrics>%s%s%s</feature_metrics>", Z(fm.p), tot, avg);
  if (t && t->cat == 'r') { sa(&o, "<known_classes>"); for (int q = 0; q < nc; q++) sa(&o, "<class name=\"%s\" color=\"%s\"/>", E(cl[q]), E(tcol(t, cl[q]))); sa(&o, "</known_classes>"); }
  free(fm.p);
  if (t && t->cat == 'r') { /* view (region) statistics of the labeled good views (negatives, the background) and bad views (their regions), in all and by class */
    Res q; redthr(t, &q); sa(&o, "<all>"); for (int g = 1; g <= 2; g++) { cs e = g > 1 ? "regions" : "views"; S x = {0}; Sc ng, po; xscores(&x, "negatives", s, t, sel, nv, 0, 0, &ng); xscores(&x, "positives", s, t, sel, nv, 0, g, &po);
    double a = auc(&ng, &po); /* F1 of the confusion: positives predicted bad against negatives predicted bad and positives not */
    sa(&o, "<%s threshold=\"[%g,%g]\"%s cm_f1_score=\"%.4f\">%s", e, q.thr, q.th2, isnan(a) ? "" : F(" auc=\"%.4f\"", a), po.p[2] ? 2. * po.p[2] / (po.p[2] + ng.p[2] + po.n) : 0, x.p); free(x.p); free(ng.a); free(po.a);
    for (int c = 0; c < nc; c++) { sa(&o, "<per_class name=\"%s\">", E(cl[c])); xscores(&o, "negatives", s, t, sel, nv, cl[c], 0, 0); xscores(&o, "positives", s, t, sel, nv, cl[c], g, 0); sa(&o, "</per_class>"); }
    sa(&o, "</%s>", e); } sa(&o, "</all>");
  }
  for (int i = 0; i < ps.n; i++) sa(&o, "<product_set name=\"%s\" count=\"%s\" color=\"%s\" trained=\"%s\"/>", E(ps.a[i].k), ps.a[i].v, E(kget(&s->psc, ps.a[i].k)), TF(pstrained(s, t, ps.a[i].k)));
  kfree(&ps); sa(&o, "</database_summary>");
  free(cl); free(sel); return outs(b, &o);
}
EX(training_tool_get_marking)(cs ws, cs st, cs to, cs key, cs opt, void* b) {
  S_(0, ws, st); OT_(to); Img* im = fkey(s, key); if (!im) return fail(3000, "image '%s' not found", Z(key));
  S o = {0}; xmarking(&o, s, t, im, t ? vget(t, im) : 0, t ? vres(t, im) : 0); return outs(b, &o);
}
static void heatout(Res* r, uint32_t w, uint32_t h, void* out) { if (r && r->heat) { RImg m = {r->hw, r->hh, 1, r->heat, 0, r->hw}; iresize(&m, out, w, h ? h : 1, 1); } else memset(out, 0, sizeof(RImg)); }
EX(training_tool_get_overlay)(cs ws, cs st, cs to, cs key, int32_t width, cs opt, void* out) {
  T_(0, ws, st, to); Img* im = fkey(s, key); if (!im) return fail(3000, "view '%s' not found", Z(key)); if (!out) return fail(4000, "no output image");
  heatout(vres(t, im), width > 0 ? (uint32_t)width : im->w, width > 0 ? (uint32_t)((double)im->h * width / im->w) : im->h, out); return 0;
}
/* labels */
#define VW_(key) Img* im = fkey(s, key); if (!im) return fail(3000, "view '%s' not found", Z(key)); View* v = fvw(t, im->name, 1)
#define CAT_(c) if (t->cat != c) return fail(4000, "tool '%s' is not a %s tool", t->name, c == 'r' ? "red" : c == 'g' ? "green" : "blue")
#define CHG (v->lab = 1, t->needs = 1, w->mod = w->modas = 1)
static void rgdel(View* v, int j) { /* an outer region and its holes */
  int e = j + 1; while (e < v->nrg && v->rg[e].inner) e++;
  for (int i = j; i < e; i++) { free(v->rg[i].cls); free(v->rg[i].p); }
  memmove(&v->rg[j], &v->rg[e], (v->nrg - e) * sizeof(Poly)); v->nrg -= e - j;
}
static void rgadd(View* v, cs cls, int inner, const double* p, int n) { Poly* q = PUSH(v->rg, v->nrg); q->cls = sdup(cls); q->inner = inner; q->n = n; q->p = malloc(sizeof(double) * 2 * n + 1); memcpy(q->p, p, sizeof(double) * 2 * n); }
static void rgrect(View* v, cs cls, double x0, double y0, double x1, double y1) { double p[8] = {x0, y0, x1, y0, x1, y1, x0, y1}; rgadd(v, cls, 0, p, 4); }
EX(training_red_add_region)(cs ws, cs st, cs to, cs key, cs cls, U no, const double* op, U ni, const uint32_t* ic, const double* ip) {
  T_(0, ws, st, to); CAT_('r'); VW_(key); if (no < 3 || !op) return fail(4000, "a region needs at least 3 points");
  cs c = cls && *cls ? cls : "defect"; rgadd(v, c, 0, op, no);
  for (U k = 0; k < ni && ic && ip; k++) { rgadd(v, c, 1, ip, ic[k]); ip += 2 * ic[k]; }
  CHG; return 0;
}
EX(training_red_remove_region)(cs ws, cs st, cs to, cs key, U lab, U idx) {
  T_(0, ws, st, to); CAT_('r'); VW_(key); if (!lab) return fail(4000, "only labeled regions can be removed");
  for (int j = 0, k = 0; j < v->nrg; j++) if (!v->rg[j].inner && k++ == (int)idx) { rgdel(v, j); CHG; return 0; }
  return fail(4000, "region index %u out of range", idx);
}
EX(training_red_label_views)(cs ws, cs st, cs to, cs f, cs cls) {
  T_(0, ws, st, to); CAT_('r');
  FOR_IMG(f) View* v = fvw(t, im->name, 1);
    if (!cls || !*cls || !strcasecmp(cls, "good")) { while (v->nrg) rgdel(v, 0); } else rgrect(v, cls, 0, 0, im->w, im->h);
    CHG;
  END
  return 0;
}
EX(training_red_set_region_image)(cs ws, cs st, cs to, cs f, cs cls, void* img) {
  T_(0, ws, st, to); CAT_('r'); RImg* m = img; if (m && !iok(m)) return fail(4000, "invalid region image"); cs c = cls && *cls ? cls : "defect";
  FOR_IMG(f) View* v = fvw(t, im->name, 1);
    for (int j = v->nrg - 1; j >= 0; j--) if (!v->rg[j].inner && !strcmp(v->rg[j].cls, c)) rgdel(v, j);
    if (m) {
      int gw = m->w < 128 ? m->w : 128, gh = m->h * gw / m->w; if (gh < 1) gh = 1;
      float* g = malloc(sizeof(float) * gw * gh); unsigned char* mk = malloc(gw * gh); Rg* r = 0; grid(m, gw, gh, g);
      for (int i = 0; i < gw * gh; i++) mk[i] = g[i] > 0;
      int n = comps(mk, 0, gw, gh, &r); double sx = (double)im->w / gw, sy = (double)im->h / gh;
      for (int i = 0; i < n; i++) rgrect(v, c, r[i].x0 * sx, r[i].y0 * sy, r[i].x1 * sx, r[i].y1 * sy);
      free(g); free(mk); free(r);
    }
    CHG;
  END
  return 0;
}
EX(training_red_get_region_image)(cs ws, cs st, cs to, cs key, cs cls, void* out) { /* labeled regions rendered as a mask (even-odd fill) */
  T_(0, ws, st, to); CAT_('r'); Img* im = fkey(s, key); if (!im) return fail(3000, "view '%s' not found", Z(key)); if (!out) return fail(4000, "no output image");
  View* v = vget(t, im); RImg* m = out; inew(m, im->w, im->h, 1, 0, 1); double xs[1024];
  for (uint32_t y = 0; v && y < im->h; y++) {
    double yc = y + .5; int nx = 0, use = 0;
    for (int j = 0; j < v->nrg; j++) {
      Poly* p = &v->rg[j]; if (!p->inner) use = !cls || !*cls || !strcmp(p->cls, cls); if (!use) continue;
      for (int i = 0; i < p->n && nx < 1024; i++) { double *a = p->p + 2 * i, *c = p->p + 2 * ((i + 1) % p->n); if ((a[1] <= yc) != (c[1] <= yc)) xs[nx++] = a[0] + (yc - a[1]) * (c[0] - a[0]) / (c[1] - a[1]); }
    }
    for (int i = 1; i < nx; i++) for (int j = i; j > 0 && xs[j - 1] > xs[j]; j--) { double q = xs[j]; xs[j] = xs[j - 1]; xs[j - 1] = q; }
    for (int i = 0; i + 1 < nx; i += 2) for (int x = (int)ceil(xs[i] - .5); x < xs[i + 1] - .5 && x < (int)im->w; x++) if (x >= 0) m->d[(size_t)y * m->step + x] = 255;
  }
  return 0;
}
EX(training_green_tag_views)(cs ws, cs st, cs to, cs f, cs val, U mode) {
  T_(0, ws, st, to); CAT_('g');
  FOR_IMG(f) View* v = fvw(t, im->name, 1); char tag[256];
    if (mode) { cs bn = strrchr(im->name, '/'); bn = bn ? bn + 1 : im->name; snprintf(tag, sizeof tag, "%.*s", (int)strcspn(bn, "_."), bn); }
    else snprintf(tag, sizeof tag, "%s", Z(val));
    for (int i = 0; i < v->ntg; i++) free(v->tg[i]);
    v->ntg = 0; if (*tag) *PUSH(v->tg, v->ntg) = sdup(tag);
    CHG; v->lab = v->ntg > 0;
  END
  trefresh(t); return 0;
}
EX(training_blue_set_feature_rect)(cs ws, cs st, cs to, cs key, int32_t idx, cs id, double x, double y, double a, double fw, double fh) {
  T_(0, ws, st, to); CAT_('b'); VW_(key); if (!id || !*id) return fail(4000, "empty feature id");
  if (idx >= v->nft) return fail(4000, "feature index %d out of range", idx);
  Feat* e = idx < 0 ? PUSH(v->ft, v->nft) : &v->ft[idx]; snprintf(e->id, 64, "%s", id); e->x = x; e->y = y; e->a = a; e->w = fw; e->h = fh;
  CHG; return 0;
}
EX(training_blue_set_feature)(cs ws, cs st, cs to, cs key, int32_t idx, cs id, double x, double y, double a, double fw) { return raltefen_training_blue_set_feature_rect(ws, st, to, key, idx, id, x, y, a, fw, fw); }
EX(training_blue_add_feature)(cs ws, cs st, cs to, cs key, cs id, double x, double y, double a, double fw) { return raltefen_training_blue_set_feature_rect(ws, st, to, key, -1, id, x, y, a, fw, fw); }
EX(training_blue_remove_feature)(cs ws, cs st, cs to, cs key, U lab, U idx) {
  T_(0, ws, st, to); CAT_('b'); VW_(key); if (!lab) return fail(4000, "only labeled features can be removed");
  if (idx >= (U)v->nft) return fail(4000, "feature index %u out of range", idx);
  DEL(v->ft, v->nft, (int)idx); CHG; return 0;
}
EX(training_tool_accept_views)(cs ws, cs st, cs to, cs f) { /* results become labels */
  T_(0, ws, st, to);
  FOR_IMG(f) Res* r = vres(t, im); if (!r) continue; View* v = fvw(t, im->name, 1);
    if (t->cat == 'r') { while (v->nrg) rgdel(v, 0); for (int i = 0; i < r->nrg; i++) rgrect(v, t->ncls ? t->cls[0] : "defect", r->rg[i].x0, r->rg[i].y0, r->rg[i].x1, r->rg[i].y1); }
    else if (t->cat == 'g') { for (int i = 0; i < v->ntg; i++) free(v->tg[i]); v->ntg = 0; if (r->ntg) *PUSH(v->tg, v->ntg) = sdup(t->cls[r->ti[0]]); }
    else { free(v->ft); v->ft = malloc(sizeof(Feat) * (r->nft + 1)); v->nft = r->nft; memcpy(v->ft, r->ft, sizeof(Feat) * r->nft); }
    CHG;
  END
  return 0;
}
EX(training_tool_clear_views)(cs ws, cs st, cs to, cs f, int32_t what) {
  T_(0, ws, st, to);
  FOR_IMG(f) View* v = vget(t, im); if (!v) continue;
    if (what & 1) { v->proc = 0; rfree(&v->rc); v->rcv = 0; }
    if (what & 2) { vclear(v); t->needs = 1; }
  END
  MOD; return 0;
}
#define FLAG_(fld, val) FOR_IMG(f) View* v = fvw(t, im->name, 1); fld; END MOD; return 0
EX(training_tool_set_view_train)(cs ws, cs st, cs to, cs f, int32_t on) { T_(0, ws, st, to); t->needs = 1; FLAG_(v->train = !!on, on); }
EX(training_tool_set_view_validation)(cs ws, cs st, cs to, cs f, int32_t on) { T_(0, ws, st, to); FLAG_(v->valid = !!on, on); }
EX(training_tool_set_view_group)(cs ws, cs st, cs to, cs f, cs grp) { T_(0, ws, st, to); FLAG_(setstr(&v->grp, grp), 0); }
EX(training_tool_set_bookmark)(cs ws, cs st, cs to, cs f, U on) { T_(0, ws, st, to); FLAG_(v->bm = !!on, on); }
EX(training_tool_set_memo)(cs ws, cs st, cs to, cs f, cs memo) { T_(0, ws, st, to); FLAG_(setstr(&v->memo, memo), 0); }
EX(training_tool_clear_validation_set)(cs ws, cs st, cs to) { T_(0, ws, st, to); for (int i = 0; i < t->nv; i++) t->v[i].valid = 0; MOD; return 0; }
static uint32_t fnv(cs s) { uint32_t h = 2166136261u; while (*s) h = (h ^ (unsigned char)*s++) * 16777619u; return h; }
static U selset(Stream* s, Tool* t, cs f, double cnt, int valid) { /* a share (<= 1) or a count of the filtered views, spread by name hash */
  int* ix = 0; int n = 0;
  FOR_IMG(f) View* v = vget(t, im); if (!(valid && v && v->train)) *PUSH(ix, n) = i_; END
  int k = cnt <= 1 ? (int)lround(cnt * n) : cnt < n ? (int)cnt : n;
  for (int i = 1; i < n; i++) for (int j = i; j > 0 && fnv(s->im[ix[j - 1]].name) > fnv(s->im[ix[j]].name); j--) { int q = ix[j]; ix[j] = ix[j - 1]; ix[j - 1] = q; }
  for (int i = 0; i < n; i++) { View* v = fvw(t, s->im[ix[i]].name, 1); if (valid) v->valid = i < k; else v->train = i < k; }
  free(ix); t->needs |= !valid; s->ws->mod = s->ws->modas = 1; return 0;
}
EX(training_database_select_training_set)(cs ws, cs st, cs to, cs f, double n) { T_(0, ws, st, to); if (n < 0) return fail(4000, "negative count"); return selset(s, t, f, n, 0); }
EX(training_database_select_validation_set)(cs ws, cs st, cs to, cs f, double n) { T_(0, ws, st, to); if (n < 0) return fail(4000, "negative count"); return selset(s, t, f, n, 1); }
static void clsren(Tool* t, cs a, cs b) { /* b == NULL removes class a */
  for (int i = 0; i < t->nv; i++) {
    View* v = &t->v[i];
    for (int j = v->nrg - 1; j >= 0; j--) if (!strcmp(v->rg[j].cls, a)) { if (b) setstr(&v->rg[j].cls, b); else if (!v->rg[j].inner) rgdel(v, j); }
    for (int j = v->ntg - 1; j >= 0; j--) if (!strcmp(v->tg[j], a)) { if (b) setstr(&v->tg[j], b); else { free(v->tg[j]); DEL(v->tg, v->ntg, j); } }
    for (int j = v->nft - 1; j >= 0; j--) if (!strcmp(v->ft[j].id, a)) { if (b) snprintf(v->ft[j].id, 64, "%s", b); else DEL(v->ft, v->nft, j); }
  }
  for (int i = 0; b && i < t->ncls; i++) if (!strcmp(t->cls[i], a)) setstr(&t->cls[i], b);
  int c = kfind(&t->col, a); if (c >= 0) { if (b) kset(&t->col, b, t->col.a[c].v); kdel(&t->col, kfind(&t->col, a)); }
  t->needs = 1; trefresh(t);
}
EX(training_tool_rename_class)(cs ws, cs st, cs to, cs a, cs b) { T_(0, ws, st, to); if (!a || !*a || !b || !*b) return fail(4000, "empty class name"); clsren(t, a, b); MOD; return 0; }
EX(training_tool_remove_class)(cs ws, cs st, cs to, cs a) { T_(0, ws, st, to); if (!a || !*a) return fail(4000, "empty class name"); clsren(t, a, 0); MOD; return 0; }
EX(training_tool_set_class_color)(cs ws, cs st, cs to, cs a, cs c) { T_(0, ws, st, to); if (!a || !*a) return fail(4000, "empty class name"); kset(&t->col, a, c); MOD; return 0; }
EX(training_update_labeled_tags)(cs ws, cs st, cs to) { T_(0, ws, st, to); trefresh(t); return 0; }
EX(training_tool_update_database_labels)(cs ws, cs st, cs to) { T_(0, ws, st, to); trefresh(t); return 0; }
EX(training_tool_update_database)(cs ws, cs st, cs to, cs f) { T_(0, ws, st, to); FOR_IMG(f) View* v = fvw(t, im->name, 1); v->proc = 1; rfree(&v->rc); v->rcv = 0; END return 0; }
EX(training_tool_process_database)(cs ws, cs st, cs to, cs f, cs gpu) { return raltefen_training_tool_update_database(ws, st, to, f); }
/* training */
static U train(cs ws, cs st, cs to, int32_t (*cb)(void), int sync) {
  TJ* j;
  {
    T_(0, ws, st, to); if (t->busy) return fail(5000, "tool '%s' is already training", t->name);
    j = calloc(1, sizeof *j); U e = tprep(t, j); if (e) { jfree(j); return e; }
    free(t->lgb); t->lgb = t->nlg ? memcpy(malloc(sizeof(LG) * t->nlg), t->lg, sizeof(LG) * t->nlg) : 0; t->nlgb = t->nlg; /* the backup a failed training restores */
    j->cb = cb; t->busy = 1; t->stop = t->canceled = 0; t->err[0] = 0; t->ep = t->minep = t->nlg = 0; t->nep = j->nep; t->t0 = now(); t->minl = t->curl = 0;
    logm("info", F("training tool %s on %d samples", t->name, j->n));
    if (!sync) { pthread_t th; if (pthread_create(&th, 0, trun, j)) { t->busy = 0; jfree(j); return fail(1000, "cannot start a training thread"); } pthread_detach(th); return 0; }
  }
  trun(j); return 0;
}
EX(training_tool_train)(cs ws, cs st, cs to, cs gpu) { return train(ws, st, to, 0, 0); }
EX(training_tool_train2)(cs ws, cs st, cs to, cs opt, cs gpu, cs key) { return train(ws, st, to, 0, 0); }
EX(training_tool_train3)(cs ws, cs st, cs to, cs opt, cs gpu, cs key, int32_t (*cb)(void)) { return train(ws, st, to, cb, 1); }
EX(training_green_database_set_similarity_reference_views)(cs ws, cs st, cs to, cs f) {
  T_(0, ws, st, to); if (t->cat != 'g') return fail(4000, "tool '%s' is not a green tool", t->name);
  for (int i = 0; i < t->nv; i++) t->v[i].sref = 0;
  FOR_IMG(f) fvw(t, im->name, 1)->sref = 1; END MOD; return 0;
}
EX(training_green_train_similarity_model)(cs ws, cs st, cs to) {
  { T_(0, ws, st, to); int n = 0; for (int i = 0; i < t->nv; i++) n += t->v[i].sref;
    if (!n) return fail(5000, "tool '%s' has no similarity references", t->name); }
  return train(ws, st, to, 0, 0);
}
static void twait(Tool* t, U ms) {
  struct timespec d; clock_gettime(CLOCK_REALTIME, &d); d.tv_sec += ms / 1000; d.tv_nsec += (ms % 1000) * 1000000L; if (d.tv_nsec >= 1000000000L) { d.tv_sec++; d.tv_nsec -= 1000000000L; }
  t->waiters++; int ep = t->ep; /* no limit (0): until the next epoch or the end, so a watcher sees each epoch */
  while (t->busy && (ms || t->ep == ep)) if (ms ? pthread_cond_timedwait(&t->cv, &G, &d) == ETIMEDOUT : (pthread_cond_wait(&t->cv, &G), 0)) break;
  t->waiters--; pthread_cond_broadcast(&t->cv);
}
EX(training_tool_wait)(cs ws, cs st, cs to, U ms) { T_(0, ws, st, to); twait(t, ms); return 0; }
EX(training_tool_wait_on_task)(cs ws, cs st, cs to, U task, U ms) { T_(0, ws, st, to); if (task == 0) twait(t, ms); return 0; }
EX(training_tool_interrupt)(cs ws, cs st, cs to) { T_(0, ws, st, to); if (t->busy) t->stop = 1; return 0; }
EX(training_tool_interrupt_task)(cs ws, cs st, cs to, U task) { T_(0, ws, st, to); if (task == 0 && t->busy) t->stop = 1; return 0; }
EX(training_tool_get_status)(cs ws, cs st, cs to, void* b) { T_(0, ws, st, to); S o = {0}; xtool(&o, s, t, 1); return outs(b, &o); }
EX(training_tool_reset)(cs ws, cs st, cs to) {
  T_(0, ws, st, to); if (t->busy) return fail(5000, "tool '%s' is busy", t->name);
  free(t->m); t->m = 0; t->nm = 0; t->trained = 0; t->needs = 1; t->legacy = 0; t->nlg = t->ep = 0; t->canceled = 0; inval(t); MOD; return 0;
}
EX(training_get_loss_graph_data)(cs ws, cs st, cs to, U rt, U last, void* b) {
  T_(0, ws, st, to); S o = {0}; sa(&o, "<loss_graph_data>");
  for (int i = 0; i < t->nlg; i++) { LG* l = &t->lg[i]; if (!rt || l->idx > (int)last) sa(&o, "<data idx=\"%d\" elapsed_time=\"%d\" min_loss=\"%.6f\" current_loss=\"%.6f\" min_epoch=\"%g\" current_epoch=\"%g\"/>", l->idx, (int)l->el, l->minl, l->curl, l->mine, l->cure); }
  sa(&o, "</loss_graph_data>"); return outs(b, &o);
}
/* samples (shared by training and runtime) */
static U smnew(Stream* s, cs name, Samp** out) { if (!name || !*name) return fail(4000, "empty sample name"); if (fsm(s, name)) return fail(5000, "sample '%s' already exists", name); Samp* m = PUSH(s->sm, s->nsm); m->name = sdup(name); if (out) *out = m; return 0; }
static U smadd(Stream* s, cs name, void* img) { Samp* m = fsm(s, name); if (!m) return fail(3000, "sample '%s' not found", Z(name)); if (!iok(img)) return fail(4000, "invalid image"); icopy(img, PUSH(m->im, m->nim), 0); free(m->xml); m->xml = 0; return 0; }
static U smproc(Stream* s, cs name, cs to) {
  Samp* m = fsm(s, name); if (!m) return fail(3000, "sample '%s' not found", Z(name)); Tool* t = 0;
  if (to && *to) { if (!(t = fto(s, to))) return fail(3000, "tool '%s' not found", to); if (!t->trained) return fail(5000, "tool '%s' is not trained", to); }
  if (!m->nim) return fail(5000, "sample '%s' has no image", m->name);
  for (int k = 0; k < s->nt; k++) if (!t || isanc(s->t[k], t)) kset(&m->done, s->t[k]->name, "");
  S o = {0}; xsample(&o, s, m); free(m->xml); m->xml = o.p; return 0;
}
static U smget(Stream* s, cs name, void* b) { Samp* m = fsm(s, name); if (!m) return fail(3000, "sample '%s' not found", Z(name)); S o = {0}; if (m->xml) sa(&o, "%s", m->xml); else xsample(&o, s, m); return outs(b, &o); }
static U smdel(Stream* s, cs name) { for (int i = 0; i < s->nsm; i++) if (!strcmp(s->sm[i].name, Z(name))) { smfree(&s->sm[i]); DEL(s->sm, s->nsm, i); return 0; } return fail(3000, "sample '%s' not found", Z(name)); }
static U smlist(Stream* s, void* b) { S o = {0}; sa(&o, "<samples>"); for (int i = 0; i < s->nsm; i++) sa(&o, "<sample name=\"%s\" images=\"%d\"/>", E(s->sm[i].name), s->sm[i].nim); sa(&o, "</samples>"); return outs(b, &o); }
static U smimg(Stream* s, cs to, cs key, int ovl, void* out) {
  int fr = 0; Samp* m = fskey(s, key, &fr); if (!m || fr >= m->nim) return fail(3000, "sample view '%s' not found", Z(key)); if (!out) return fail(4000, "no output image");
  if (!ovl) { icopy(&m->im[fr], out, 1); return 0; }
  Tool* t = fto(s, to); if (!t) return fail(3000, "tool '%s' not found", Z(to));
  Res r; proc(t, &m->im[fr], &r); heatout(&r, m->im[fr].w, m->im[fr].h, out); rfree(&r); return 0;
}
static U smonce(Stream* s, void* img, cs to, cs name, void* b) { /* process one image in a temporary sample */
  char nm[300]; snprintf(nm, sizeof nm, "%s", name && *name && !fsm(s, name) ? name : "");
  if (!*nm) { char u[40]; uuid(u); snprintf(nm, sizeof nm, "process-%s", u); }
  TRY(smnew(s, nm, 0)); U e = smadd(s, nm, img); if (!e) e = smproc(s, nm, to); if (!e) e = smget(s, nm, b); smdel(s, nm); return e;
}
#define SMX(p, rt) \
  EX(p##create_sample)(cs ws, cs st, cs n) { S_(rt, ws, st); return smnew(s, n, 0); } \
  EX(p##free_sample)(cs ws, cs st, cs n) { S_(rt, ws, st); return smdel(s, n); } \
  EX(p##init_sample)(cs ws, cs st, cs n, void* img) { S_(rt, ws, st); if (!fsm(s, n)) TRY(smnew(s, n, 0)); return smadd(s, n, img); } \
  EX(p##sample_add_image)(cs ws, cs st, cs n, void* img) { S_(rt, ws, st); return smadd(s, n, img); } \
  EX(p##sample_process)(cs ws, cs st, cs to, cs n, cs gpu) { S_(rt, ws, st); return smproc(s, n, to); } \
  EX(p##process_sample)(cs ws, cs st, cs to, cs n, cs gpu) { S_(rt, ws, st); return smproc(s, n, to); } \
  EX(p##get_sample)(cs ws, cs st, cs n, void* b) { S_(rt, ws, st); return smget(s, n, b); } \
  EX(p##list_samples)(cs ws, cs st, void* b) { S_(rt, ws, st); return smlist(s, b); } \
  EX(p##sample_get_image)(cs ws, cs st, cs to, cs key, cs fmt, void* out) { S_(rt, ws, st); return smimg(s, to, key, 0, out); } \
  EX(p##sample_get_overlay)(cs ws, cs st, cs to, cs key, cs opt, void* out) { S_(rt, ws, st); return smimg(s, to, key, 1, out); }
SMX(training_, 0)
SMX(runtime_, 1)
EX(training_stream_process_sample)(void* img, cs ws, cs st, cs to, cs n, cs par, cs gpu, void* b) { S_(0, ws, st); return smonce(s, img, to, n, b); }

/* Blue read models: tool parameters below models/<name>/ (its type first), with nodes/<i>/ and regions/<i>/ items */
static cs MTY[] = {"node", "regex", "string", "layout"};
static cs mkey(Tool* t, cs m, cs k) { return F("%smodels/%s/%s", TP(t), Z(m), k); }
static void mdef(Tool* t, cs pre, cs d) { /* "k=v;..." below pre, where not set */
  for (cs p = d; *p;) { size_t n = strcspn(p, ";"); cs eq = memchr(p, '=', n); cs k = F("%s%.*s", pre, (int)(eq - p), p); if (!kget(&t->st->ws->p, k)) kset(&t->st->ws->p, k, F("%.*s", (int)(n - (eq - p) - 1), eq + 1)); p += n + !!p[n]; }
}
static U mfind(Tool* t, cs m, int want) { /* want 1: must exist, 0: must not */
  if (t->cat != 'b') return fail(4000, "tool '%s' is not a blue tool", t->name);
  if (!m || !*m || strchr(m, '/')) return fail(4000, "invalid model name '%s'", Z(m));
  int has = kget(&t->st->ws->p, mkey(t, m, "type")) != 0;
  return has == want ? 0 : want ? fail(3000, "model '%s' not found in tool '%s'", m, t->name) : fail(5000, "model '%s' already exists in tool '%s'", m, t->name);
}
static int mitems(Tool* t, cs m, cs kind) { int n = 0; while (kget(&t->st->ws->p, mkey(t, m, F("%s/%d/threshold", kind, n))) || kget(&t->st->ws->p, mkey(t, m, F("%s/%d/name", kind, n)))) n++; return n; }
static void mitemadd(Tool* t, cs m, cs kind, cs name) {
  int i = mitems(t, m, kind); cs pre = mkey(t, m, F("%s/%d/", kind, i));
  if (*kind == 'n') mdef(t, pre, "names=;fielding=;position=0,0;oriented=false;angle=0;size=16;threshold=0.5");
  else { kset(&t->st->ws->p, F("%sname", pre), name); mdef(t, pre, "units=pixels;origin=0,0;size=0x0;occurrences=1;feature_filter="); }
}
static U mitemdel(Tool* t, cs m, cs kind, U idx) {
  int n = mitems(t, m, kind); if ((int)idx >= n) return fail(4000, "%s index %u out of range", kind, idx);
  kdelpre(&t->st->ws->p, mkey(t, m, F("%s/%u/", kind, idx)));
  for (int i = idx + 1; i < n; i++) { char a[2048]; snprintf(a, sizeof a, "%s", mkey(t, m, F("%s/%d/", kind, i))); kren(&t->st->ws->p, a, mkey(t, m, F("%s/%d/", kind, i - 1))); }
  return 0;
}
static void mlist(Tool* t, S* o) {
  char pre[2048]; snprintf(pre, sizeof pre, "%smodels/", TP(t)); size_t pl = strlen(pre); KVs* p = &t->st->ws->p; sa(o, "<models>");
  for (int i = 0; i < p->n; i++) { cs k = p->a[i].k + pl, sl = strchr(k, '/'); if (!strncmp(p->a[i].k, pre, pl) && sl && !strcmp(sl, "/type")) sa(o, "<model id=\"%s\" type=\"%s\"/>", E(F("%.*s", (int)(sl - k), k)), E(p->a[i].v)); }
  sa(o, "</models>");
}
static U mcreate(Tool* t, cs m, U ty) {
  TRY(mfind(t, m, 0)); if (ty > 3) return fail(4000, "unknown model type %u", ty);
  kset(&t->st->ws->p, mkey(t, m, "type"), MTY[ty]); cs pre = mkey(t, m, "");
  mdef(t, pre, "threshold=0.5;occurrences=1;enabled=true;view_filter=");
  if (ty < 3) mdef(t, F("%ssearch_space/", pre), "angle=[-180,180];clamp_angle=false;scale=[1,1];clamp_scale=false;aspect_ratio=[1,1];clamp_aspect_ratio=false;shear=[0,0];clamp_shear=false;x=[0,0];clamp_x=false;y=[0,0];clamp_y=false");
  if (ty == 1) mdef(t, pre, "regex/regex=.*"); else if (ty == 2) mdef(t, pre, "string/min_string_length=1");
  return 0;
}
static U mexport(Tool* t, cs m, void* b) { /* "VMODEL1\n" then "key\tvalue\n" below models/<m>/ */
  TRY(mfind(t, m, 1)); char pre[2048]; snprintf(pre, sizeof pre, "%s", mkey(t, m, "")); size_t pl = strlen(pre); KVs* p = &t->st->ws->p; S o = {0}; sa(&o, "VMODEL1\n");
  for (int i = 0; i < p->n; i++) if (!strncmp(p->a[i].k, pre, pl)) { sa(&o, "%s\t", X(p->a[i].k + pl)); sa(&o, "%s\n", X(p->a[i].v)); }
  return outb(b, &o);
}
static U mimport(Tool* t, cs m, void* d) {
  RBuf* b = d; if (!b || !b->d || b->n < 8 || memcmp(b->d, "VMODEL1\n", 8)) return fail(4000, "not an exported model");
  TRY(mfind(t, m, 0)); char* txt = strndup((char*)b->d + 8, b->n - 8), *sv = 0; char pre[2048]; snprintf(pre, sizeof pre, "%s", mkey(t, m, ""));
  for (char* l = strtok_r(txt, "\n", &sv); l; l = strtok_r(0, "\n", &sv)) { char* tb = strchr(l, '\t'); if (!tb) continue; *tb = 0; unesc(l); unesc(tb + 1); kset(&t->st->ws->p, F("%s%s", pre, l), tb + 1); }
  free(txt); return 0;
}
static void mnodes(Tool* t, cs m, S* o) {
  static cs at[] = {"names", "fielding", "position", "oriented", "angle", "size", "threshold"}; sa(o, "<nodes>");
  for (int i = 0, n = mitems(t, m, "nodes"); i < n; i++) { sa(o, "<node index=\"%d\"", i); for (int k = 0; k < 7; k++) sa(o, " %s=\"%s\"", at[k], E(Z(kget(&t->st->ws->p, mkey(t, m, F("nodes/%d/%s", i, at[k])))))); sa(o, "/>"); }
  sa(o, "</nodes>");
}
static void mregions(Tool* t, cs m, S* o) { sa(o, "<regions>"); for (int i = 0, n = mitems(t, m, "regions"); i < n; i++) sa(o, "<region index=\"%d\" name=\"%s\"/>", i, E(Z(kget(&t->st->ws->p, mkey(t, m, F("regions/%d/name", i)))))); sa(o, "</regions>"); }
#define MODX(P_, rt) \
  EX(P_##blue_list_models)(cs ws, cs st, cs to, void* b) { T_(rt, ws, st, to); if (t->cat != 'b') return fail(4000, "tool '%s' is not a blue tool", t->name); S o = {0}; mlist(t, &o); return outs(b, &o); } \
  EX(P_##blue_create_model)(cs ws, cs st, cs to, cs m, U ty) { T_(rt, ws, st, to); TRY(mcreate(t, m, ty)); MOD; return 0; } \
  EX(P_##blue_remove_model)(cs ws, cs st, cs to, cs m) { T_(rt, ws, st, to); TRY(mfind(t, m, 1)); kdelpre(&w->p, mkey(t, m, "")); MOD; return 0; } \
  EX(P_##blue_rename_model)(cs ws, cs st, cs to, cs m, cs nn) { T_(rt, ws, st, to); TRY(mfind(t, m, 1)); TRY(mfind(t, nn, 0)); char a[2048]; snprintf(a, sizeof a, "%s", mkey(t, m, "")); kren(&w->p, a, mkey(t, nn, "")); MOD; return 0; } \
  EX(P_##blue_export_model)(cs ws, cs st, cs to, cs m, void* b) { T_(rt, ws, st, to); return mexport(t, m, b); } \
  EX(P_##blue_import_model)(cs ws, cs st, cs to, cs m, void* d) { T_(rt, ws, st, to); TRY(mimport(t, m, d)); MOD; return 0; } \
  EX(P_##model_add_node)(cs ws, cs st, cs to, cs m) { T_(rt, ws, st, to); TRY(mfind(t, m, 1)); mitemadd(t, m, "nodes", 0); MOD; return 0; } \
  EX(P_##model_remove_node)(cs ws, cs st, cs to, cs m, U i) { T_(rt, ws, st, to); TRY(mfind(t, m, 1)); TRY(mitemdel(t, m, "nodes", i)); MOD; return 0; } \
  EX(P_##model_list_nodes)(cs ws, cs st, cs to, cs m, void* b) { T_(rt, ws, st, to); TRY(mfind(t, m, 1)); S o = {0}; mnodes(t, m, &o); return outs(b, &o); } \
  EX(P_##layout_model_add_region)(cs ws, cs st, cs to, cs m, cs nm) { T_(rt, ws, st, to); TRY(mfind(t, m, 1)); mitemadd(t, m, "regions", Z(nm)); MOD; return 0; } \
  EX(P_##layout_model_remove_region)(cs ws, cs st, cs to, cs m, U i) { T_(rt, ws, st, to); TRY(mfind(t, m, 1)); TRY(mitemdel(t, m, "regions", i)); MOD; return 0; } \
  EX(P_##layout_model_list_regions)(cs ws, cs st, cs to, cs m, void* b) { T_(rt, ws, st, to); TRY(mfind(t, m, 1)); S o = {0}; mregions(t, m, &o); return outs(b, &o); }
MODX(training_, 0)
MODX(runtime_, 1)

/* regions of interest: the views a tool takes from a frame, from its roi/ parameters, its parent's results or the
   caller's views; a preview keeps the parameters as they were until it is applied or discarded */
static cs rpar(Tool* t, cs k) { return Z(tpar(t, F("roi/%s", k))); }
static void rxy(cs v, double* x, double* y, char sep) { *x = *y = 0; sscanf(v, sep == 'x' ? "%lf x %lf" : "%lf , %lf", x, y); }
static void rview(S* o, double w, double h, double a, double x, double y) { /* a view of w x h turned by a degrees with its origin at x,y */
  char id[40]; uuid(id); double c = cos(a * M_PI / 180), sn = sin(a * M_PI / 180);
  sa(o, "<view uuid=\"%s\" size=\"%.0fx%.0f\" pose=\"%g,%g,%g,%g,%g,%g\" ref_pose=\"1,0,0,1,0,0\" group=\"\"/>", id, w, h, c, sn, -sn, c, x, y);
}
static U roiviews(Stream* s, Tool* t, Img* im, cs key, S* o) {
  Tool* p = *t->parent ? fto(s, t->parent) : 0; int n = 0; double W = im->w, H = im->h, sw, sh, ox, oy, a;
  if (!p && !strcmp(rpar(t, "manual/mode"), "internal")) { /* a rectangle, split by a grid */
    int pc = !strcmp(rpar(t, "manual/units"), "percent"); double gx, gy; rxy(rpar(t, "manual/size"), &sw, &sh, 'x'); rxy(rpar(t, "manual/offset"), &ox, &oy, ',');
    rxy(rpar(t, "manual/splitting_grid"), &gx, &gy, 'x'); a = atof(rpar(t, "manual/angle"));
    if (pc) { sw *= W / 100; sh *= H / 100; ox *= W / 100; oy *= H / 100; }
    if (sw <= 0 || sh <= 0) { sw = W; sh = H; }
    if (gx < 1) gx = 1; if (gy < 1) gy = 1;
    double c = cos(a * M_PI / 180), sn = sin(a * M_PI / 180), cw = sw / (int)gx, ch = sh / (int)gy;
    for (int j = 0; j < (int)gy; j++) for (int i = 0; i < (int)gx; i++, n++) rview(o, cw, ch, a, ox + c * i * cw - sn * j * ch, oy + sn * i * cw + c * j * ch);
  } else if (!p) { for (int i = 0; i < t->nrv; i++) if (!strcmp(t->rv[i].key, key)) { RV* v = &t->rv[i]; char id[40]; uuid(id); n++;
      sa(o, "<view uuid=\"%s\" size=\"%ux%u\" pose=\"%g,%g,%g,%g,%g,%g\" ref_pose=\"1,0,0,1,0,0\" group=\"\"/>", id, v->w, v->h, v->m[0], v->m[1], v->m[2], v->m[3], v->m[4], v->m[5]); }
  } else { /* from the parent's results on the frame */
    Res r; TRY(ipx(im, s->ws)); proc(p, &im->px, &r);
    if (p->cat == 'b' && r.ok && !strcmp(rpar(t, "blue/target_mode"), "features")) {
      cs ff = rpar(t, "blue/feature_filter"), q = strchr(ff, '\''); char want[64] = ""; if (q) sscanf(q + 1, "%63[^']", want); else snprintf(want, sizeof want, "%s", ff);
      int pc = !strcmp(rpar(t, "blue/units"), "percent"); rxy(rpar(t, "blue/size"), &sw, &sh, 'x'); rxy(rpar(t, "blue/offset"), &ox, &oy, ','); a = atof(rpar(t, "blue/angle"));
      if (pc) { sw *= W / 100; sh *= H / 100; ox *= W / 100; oy *= H / 100; }
      for (int i = 0; i < r.nft; i++) {
        Feat* e = &r.ft[i]; double fw = sw > 0 ? sw : e->w, fh = sh > 0 ? sh : e->h, an = a + e->a, c = cos(an * M_PI / 180), sn = sin(an * M_PI / 180);
        if (*want && strcmp(want, e->id)) continue;
        double cx = e->x + (strcmp(rpar(t, "blue/centered"), "true") ? ox : 0) - (c * fw - sn * fh) / 2, cy = e->y + (strcmp(rpar(t, "blue/centered"), "true") ? oy : 0) - (sn * fw + c * fh) / 2;
        rview(o, fw, fh, an, cx, cy); n++;
      }
    } else if (p->cat == 'r' && r.ok && !strcmp(rpar(t, "red/extract_regions"), "true")) {
      rxy(rpar(t, "red/border"), &ox, &oy, ',');
      for (int i = 0; i < r.nrg; i++, n++) { Rg* q = &r.rg[i]; double x0 = fmax(0, q->x0 - ox), y0 = fmax(0, q->y0 - oy); rview(o, fmin(W, q->x1 + ox) - x0, fmin(H, q->y1 + oy) - y0, 0, x0, y0); }
    } else if (p->cat == 'r' || (p->cat == 'g' && (!*rpar(t, "green/filter") || fmatch(s, p, im, rpar(t, "green/filter"), &(U){0})))) { rview(o, W, H, 0, 0, 0); n++; }
    rfree(&r);
  }
  return 0;
}
static void roisnap(Tool* t, int back) { /* back 0: keep the roi/ parameters, 1: restore them */
  char pre[2048]; snprintf(pre, sizeof pre, "%sroi/", TP(t)); KVs* p = &t->st->ws->p; size_t pl = strlen(pre);
  if (!back) { kfree(&t->roic); for (int i = 0; i < p->n; i++) if (!strncmp(p->a[i].k, pre, pl)) kset(&t->roic, p->a[i].k, p->a[i].v); t->roip = 1; return; }
  kdelpre(p, pre); for (int i = 0; i < t->roic.n; i++) kset(p, t->roic.a[i].k, t->roic.a[i].v);
  kfree(&t->roic); t->roip = 0;
}
static U maskset(WS* w, char* file, RImg* keep, const RImg* m) { /* a grey mask (NULL clears): a file beside the images, in memory at runtime */
  if (m && !iok(m)) return fail(4000, "invalid mask image");
  *file = 0; if (keep) { free(keep->d); memset(keep, 0, sizeof *keep); }
  if (!m) return 0;
  RImg g = {0}; ichan(m, &g, 1, 0); if (keep) icopy(&g, keep, 0);
  if (!w->rt) { S o = {0}; ienc(&g, 5, &o); uuid(file); strcat(file, ".vimg"); mkdirs(F("%s/images", w->path)); int e = wrfile(F("%s/images/%s", w->path, file), o.p, o.n); free(o.p); if (e) { free(g.d); *file = 0; return fail(1000, "cannot store the mask in '%s'", w->path); } }
  free(g.d); return 0;
}
static U maskout(WS* w, cs file, RImg* keep, void* out) {
  if (!out) return fail(4000, "no output image");
  if (keep && keep->d) { icopy(keep, out, 1); return 0; }
  size_t n; char* b = *file ? rdfile(F("%s/images/%s", w->path, file), &n) : 0; memset(out, 0, sizeof(RImg));
  if (b) { U e = idec((unsigned char*)b, n, out, 1); free(b); return e; }
  return 0;
}
static U roiexp(Tool* t, void* b) { /* "VROI1\n", "key\tvalue\n" below roi/, then "mask\t<n>\n" and the mask */
  char pre[2048]; snprintf(pre, sizeof pre, "%sroi/", TP(t)); size_t pl = strlen(pre); KVs* p = &t->st->ws->p; S o = {0}, m = {0}; sa(&o, "VROI1\n");
  for (int i = 0; i < p->n; i++) if (!strncmp(p->a[i].k, pre, pl)) { sa(&o, "%s\t", X(p->a[i].k + pl)); sa(&o, "%s\n", X(p->a[i].v)); }
  RImg* k = tmask(t); if (k) { ienc(k, 5, &m); sa(&o, "mask\t%zu\n", m.n); sb(&o, m.p, m.n); free(m.p); }
  return outb(b, &o);
}
static U roiimp(WS* w, Tool* t, void* d) {
  RBuf* b = d; if (!b || !b->d || b->n < 6 || memcmp(b->d, "VROI1\n", 6)) return fail(4000, "not an exported region of interest");
  const char *p = (char*)b->d + 6, *e = (char*)b->d + b->n; U r = 0;
  while (p < e) {
    const char* nl = memchr(p, '\n', e - p); if (!nl) break; char* l = strndup(p, nl - p); p = nl + 1; char* tb = strchr(l, '\t');
    if (tb) { *tb = 0; if (!strcmp(l, "mask")) { size_t n = strtoull(tb + 1, 0, 10); RImg m = {0}; if (n <= (size_t)(e - p) && !(r = idec((const unsigned char*)p, n, &m, 0))) { r = maskset(w, t->mfile, &t->mask, &m); free(m.d); } p += n; }
      else { unesc(l); unesc(tb + 1); kset(&w->p, F("%sroi/%s", TP(t), l), tb + 1); } }
    free(l);
  }
  inval(t); return r;
}
#define ROIX(P_, rt) \
  EX(P_##roi_add_view)(cs ws, cs st, cs to, cs key, U vw, U vh, double m0, double m1, double m2, double m3, double m4, double m5, void* mask) { \
    T_(rt, ws, st, to); if (!vw || !vh) return fail(4000, "a view needs a size"); RV* v = PUSH(t->rv, t->nrv); v->key = sdup(key); v->w = vw; v->h = vh; \
    double m[6] = {m0, m1, m2, m3, m4, m5}; memcpy(v->m, m, sizeof m); inval(t); return 0; } \
  EX(P_##roi_clear_views)(cs ws, cs st, cs to, cs key) { /* 002 passes the tool before the key at runtime too */ \
    T_(rt, ws, st, to); \
    for (int i = t->nrv - 1; i >= 0; i--) if (!strcmp(t->rv[i].key, Z(key))) { free(t->rv[i].key); DEL(t->rv, t->nrv, i); } \
    inval(t); return 0; } \
  EX(P_##roi_set_mask)(cs ws, cs st, cs to, void* m) { T_(rt, ws, st, to); TRY(maskset(w, t->mfile, &t->mask, m)); inval(t); MOD; return 0; } \
  EX(P_##roi_export)(cs ws, cs st, cs to, void* b) { T_(rt, ws, st, to); return roiexp(t, b); } \
  EX(P_##roi_import)(cs ws, cs st, cs to, void* d) { T_(rt, ws, st, to); TRY(roiimp(w, t, d)); MOD; return 0; }
ROIX(training_, 0)
ROIX(runtime_, 1)
EX(training_roi_get_mask)(cs ws, cs st, cs to, void* out) { T_(0, ws, st, to); return maskout(w, t->mfile, &t->mask, out); }
EX(training_roi_preview)(cs ws, cs st, cs to, cs key, void* b) {
  T_(0, ws, st, to); Img* im = fkey(s, key); if (!im) return fail(3000, "view '%s' not found", Z(key));
  if (!t->roip) roisnap(t, 0);
  S o = {0}; sa(&o, "<views>"); U e = roiviews(s, t, im, Z(key), &o); if (e) { free(o.p); return e; } sa(&o, "</views>"); return outs(b, &o);
}
EX(training_roi_apply_preview)(cs ws, cs st, cs to) { T_(0, ws, st, to); kfree(&t->roic); t->roip = 0; inval(t); t->needs = 1; MOD; return 0; }
EX(training_roi_discard_preview)(cs ws, cs st, cs to) { T_(0, ws, st, to); if (t->roip) roisnap(t, 1); return 0; }
EX(training_view_set_mask)(cs ws, cs st, cs to, cs f, void* m) { T_(0, ws, st, to); FOR_IMG(f) View* v = fvw(t, im->name, 1); TRY(maskset(w, v->mask, 0, m)); END MOD; return 0; }
EX(training_view_get_mask)(cs ws, cs st, cs to, cs key, void* out) { T_(0, ws, st, to); Img* im = fkey(s, key); if (!im) return fail(3000, "view '%s' not found", Z(key)); View* v = vget(t, im); return maskout(w, v ? v->mask : "", 0, out); }

/* TensorRT conversion: the stand-in computes on the CPU, so converting records the optimisation the runtime reports */
static U trt(WS* w, Tool* t, cs mode, int32_t gpu, int32_t wd, int32_t ht, int32_t bs) {
  if (t->busy) return fail(5000, "tool '%s' is busy", t->name);
  if (!t->trained) return fail(5000, "tool '%s' is not trained", t->name);
  if (strcmp(Z(mode), "basic") && strcmp(Z(mode), "int8")) return fail(4000, "TensorRT mode '%s' is not supported", Z(mode));
  cs k[] = {"process_with_trt", "trt_mode", "optimized_width", "optimized_height", "optimized_batch"}, v[] = {"true", mode, F("%d", wd), F("%d", ht), F("%d", bs > 0 ? bs : 1)};
  for (int i = 0; i < 5; i++) kset(&w->p, F("%sruntime_parameters/%s", TP(t), k[i]), v[i]);
  MOD; logm("info", F("tool %s optimised (%s, %dx%d, device %d: computed on the CPU)", t->name, mode, wd, ht, gpu)); return 0;
}
EX(training_tool_convert_trt)(cs ws, cs st, cs to, cs mode, int32_t gpu, int32_t wd, int32_t ht, int32_t bs) { T_(0, ws, st, to); return trt(w, t, mode, gpu, wd, ht, bs); }
EX(runtime_tool_convert_trt)(cs ws, cs st, cs to, cs mode, int32_t gpu, int32_t wd, int32_t ht, int32_t bs) { T_(1, ws, st, to); return trt(w, t, mode, gpu, wd, ht, bs); }
/* Green heat maps: polygons around the cells past a threshold; labels for a Red tool where they are */
static int gheat(Tool* t, Img* im, double thr, Rg** rg, cs* tag) {
  Res* r = vres(t, im); if (!r || !r->ok || !r->heat) return 0;
  unsigned char mk[64]; for (int i = 0; i < 64; i++) mk[i] = r->heat[i] > thr * 255;
  int n = comps(mk, 0, 8, 8, rg); double sx = im->w / 8.0, sy = im->h / 8.0;
  for (int i = 0; i < n; i++) { Rg* q = &(*rg)[i]; q->x0 *= sx; q->x1 *= sx; q->y0 *= sy; q->y1 *= sy; }
  *tag = t->cls[r->ti[0]]; return n;
}
EX(training_green_heatmap_to_polygons)(cs ws, cs st, cs to, cs key, double thr, void* b) {
  T_(0, ws, st, to); CAT_('g'); Img* im = fkey(s, key); if (!im) return fail(3000, "view '%s' not found", Z(key));
  Rg* rg = 0; cs tag; int n = gheat(t, im, thr, &rg, &tag); S o = {0}; sa(&o, "<polygons>");
  for (int i = 0; i < n; i++) sa(&o, "<polygon outer_points=\"%g,%g %g,%g %g,%g %g,%g\"/>", rg[i].x0, rg[i].y0, rg[i].x1, rg[i].y0, rg[i].x1, rg[i].y1, rg[i].x0, rg[i].y1);
  sa(&o, "</polygons>"); free(rg); return outs(b, &o);
}
EX(training_green_heatmap_to_labels)(cs ws, cs st, cs to, cs red, double thr, cs allowed) {
  T_(0, ws, st, to); CAT_('g'); Tool* rt = fto(s, red); if (!rt) return fail(3000, "tool '%s' not found in stream '%s'", Z(red), s->name);
  if (rt->cat != 'r') return fail(4000, "tool '%s' is not a red tool", rt->name);
  for (int i = 0; i < s->nim; i++) {
    Img* im = &s->im[i]; Rg* rg = 0; cs tag; int n = gheat(t, im, thr, &rg, &tag), ok = !*Z(allowed);
    for (cs z = Z(allowed); n && *z && !ok;) { size_t k = strcspn(z, "\n"); ok = k == strlen(tag) && !strncmp(z, tag, k); z += k + !!z[k]; }
    if (n && ok) { View* v = fvw(rt, im->name, 1); for (int j = 0; j < n; j++) rgrect(v, tag, rg[j].x0, rg[j].y0, rg[j].x1, rg[j].y1); v->lab = 1; rt->needs = 1; }
    free(rg);
  }
  trefresh(rt); MOD; return 0;
}

/* product sets: one a sample, with a colour each */
EX(training_stream_add_samples_to_product_set)(cs ws, cs st, cs to, cs f, cs set) { S_(0, ws, st); OT_(to); if (!set || !*set) return fail(4000, "empty product set name"); FOR_IMG(f) setstr(&im->pset, set); END MOD; return 0; }
EX(training_stream_remove_samples_from_product_set)(cs ws, cs st, cs to, cs f) { S_(0, ws, st); OT_(to); FOR_IMG(f) setstr(&im->pset, ""); END MOD; return 0; }
EX(training_stream_rename_product_set)(cs ws, cs st, cs to, cs a, cs b) {
  S_(0, ws, st); if (!a || !*a || !b || !*b) return fail(4000, "empty product set name");
  for (int i = 0; i < s->nim; i++) if (!strcmp(Z(s->im[i].pset), a)) setstr(&s->im[i].pset, b);
  int c = kfind(&s->psc, a); if (c >= 0) { kset(&s->psc, b, s->psc.a[c].v); kdel(&s->psc, kfind(&s->psc, a)); }
  MOD; return 0;
}
EX(training_stream_change_product_set_color)(cs ws, cs st, cs set, cs col) { S_(0, ws, st); kset(&s->psc, Z(set), col); MOD; return 0; }
EX(training_tool_get_product_variant_set_info)(cs ws, cs st, cs to, cs set, void* b) {
  T_(0, ws, st, to); KVs ps = {0}; S o = {0}; int pk = !strcmp(Z(tpar(t, "training_parameters/product_knowledge")), "true");
  for (int i = 0; i < s->nim; i++) { cs p = Z(s->im[i].pset); if (*p && (!*Z(set) || !strcmp(p, set))) kset(&ps, p, F("%d", atoi(Z(kget(&ps, p))) + 1)); }
  sa(&o, "<product_variant_set_info tool=\"%s\">", E(t->name));
  for (int i = 0; i < ps.n; i++) { int tr = pstrained(s, t, ps.a[i].k); sa(&o, "<product_set name=\"%s\" count=\"%s\" color=\"%s\" defect_trained=\"%s\" product_trained=\"%s\"/>", E(ps.a[i].k), ps.a[i].v, E(kget(&s->psc, ps.a[i].k)), TF(tr), TF(tr && pk)); }
  sa(&o, "</product_variant_set_info>"); kfree(&ps); return outs(b, &o);
}
/* streams cloned within a workspace or moved to another: their records read back under the new name */
static U scopy(WS* w, Stream* s, WS* to, cs name) {
  if (!name || !*name || strchr(name, '/')) return fail(4000, "invalid stream name '%s'", Z(name));
  if (fst(to, name)) return fail(5000, "stream '%s' already exists in workspace '%s'", name, to->name);
  char pre[2048], u[40]; snprintf(pre, sizeof pre, "streams/%s/", s->name); size_t pl = strlen(pre), n; char* b; uuid(u);
  FILE* f = open_memstream(&b, &n);
  for (int i = 0; i < w->p.n; i++) if (!strncmp(w->p.a[i].k, pre, pl)) { fprintf(f, "p\tstreams/%s/", X(name)); fprintf(f, "%s\t", X(w->p.a[i].k + pl)); fprintf(f, "%s\n", X(w->p.a[i].v)); }
  wstream(f, s, 1, name, u); fclose(f); rws(to, b, 0, 0); free(b);
  Stream* c = fst(to, name); for (int i = 0; c && i < c->nt; i++) uuid(c->t[i]->uuid);
  if (to != w) { /* the image and mask files go along */
    for (int i = 0; i < s->nim; i++) { char* d = rdfile(F("%s/images/%s", w->path, s->im[i].file), &n); if (d) { mkdirs(F("%s/images", to->path)); wrfile(F("%s/images/%s", to->path, s->im[i].file), d, n); free(d); } }
    for (int j = 0; j < s->nt; j++) for (int k = -1; k < s->t[j]->nv; k++) { cs m = k < 0 ? s->t[j]->mfile : s->t[j]->v[k].mask; char* d = *m ? rdfile(F("%s/images/%s", w->path, m), &n) : 0; if (d) { wrfile(F("%s/images/%s", to->path, m), d, n); free(d); } }
  }
  to->mod = to->modas = 1; return 0;
}
EX(training_workspace_clone_stream)(cs ws, cs st, cs nn) { S_(0, ws, st); TRY(scopy(w, s, w, nn)); MOD; return 0; }
EX(training_workspace_move_stream)(cs ws, cs st, cs tws) {
  S_(0, ws, st); WS* to = fws(0, tws); if (!to) return fail(3000, "workspace '%s' is not open", Z(tws));
  if (to == w) return 0;
  for (int i = 0; i < s->nt; i++) if (s->t[i]->busy) return fail(5000, "tool '%s' is busy", s->t[i]->name);
  TRY(scopy(w, s, to, s->name)); return raltefen_training_workspace_remove_stream(ws, st);
}
/* a tool's database as text (the database explorer's export) */
EX(training_tool_exec_command)(cs ws, cs st, cs to, cs cmd, cs args, void* b) {
  T_(0, ws, st, to); if (strcmp(Z(cmd), "export_database")) return fail(5000, "tool command '%s' is not supported by the engine stand-in", Z(cmd));
  S o = {0}; sa(&o, "key\tlabeled\ttraining\tvalidation\tlabels\tresult\n");
  for (int i = 0; i < s->nim; i++) {
    Img* im = &s->im[i]; View* v = vget(t, im); Res* r = vres(t, im); S l = {0};
    for (int j = 0; v && j < v->nrg; j++) if (!v->rg[j].inner) sa(&l, "%s%s", l.n ? "," : "", v->rg[j].cls);
    for (int j = 0; v && j < v->ntg; j++) sa(&l, "%s%s", l.n ? "," : "", v->tg[j]);
    for (int j = 0; v && j < v->nft; j++) sa(&l, "%s%s", l.n ? "," : "", v->ft[j].id);
    sa(&o, "%s[0][0]\t%s\t%s\t%s\t%s\t", im->name, TF(v && v->lab), TF(v && v->train), TF(v && v->valid), l.p ? l.p : ""); free(l.p);
    if (r && r->ok) sa(&o, t->cat == 'g' ? "%s %.4f" : "%.4f", t->cat == 'g' ? (r->ntg ? t->cls[r->ti[0]] : "") : "", r->score); /* Green: best tag and score */
    sa(&o, "\n");
  }
  return outs(b, &o);
}
EX(training_tool_make_target_compatible)(cs ws, cs st, cs to, cs target) { /* the stand-in's only target is the PC it runs on */
  T_(0, ws, st, to); if (strcmp(Z(target), "PC")) return fail(4000, "unknown deployment target '%s'", Z(target));
  kset(&w->p, F("%sprocessing/target_compatibility", TP(t)), "<compatibility><target id=\"PC\" compatible=\"true\"/></compatibility>"); MOD; return 0;
}

/* loss graph backup (kept from the start of the last training), trained model artifacts, buffer size */
EX(training_restore_loss_graph_data)(cs ws, cs st, cs to) {
  T_(0, ws, st, to); if (t->busy) return fail(5000, "tool '%s' is busy", t->name);
  free(t->lg); t->lg = t->nlgb ? memcpy(malloc(sizeof(LG) * t->nlgb), t->lgb, sizeof(LG) * t->nlgb) : 0; t->nlg = t->nlgb;
  LG* l = t->nlg ? &t->lg[t->nlg - 1] : 0; t->ep = t->nep = l ? l->cure : 0; t->curl = l ? l->curl : 0; t->minl = l ? l->minl : 0; t->minep = l ? l->mine : 0; MOD; return 0;
}
EX(training_clear_backup_loss_graph_data)(cs ws, cs st, cs to) { T_(0, ws, st, to); free(t->lgb); t->lgb = 0; t->nlgb = 0; return 0; }
EX(training_export_artifact_to_memory)(cs ws, cs st, cs to, void* b) { /* "VART1\n", category, class count, model size, then classes and model */
  T_(0, ws, st, to); if (!t->trained) return fail(5000, "tool '%s' is not trained", t->name);
  S o = {0}; sa(&o, "VART1\n%c %d %d\n", t->cat, t->ncls, t->nm); for (int i = 0; i < t->ncls; i++) sa(&o, "%s\n", X(t->cls[i])); for (int i = 0; i < t->nm; i++) sa(&o, "%.9g\n", t->m[i]);
  return outb(b, &o);
}
EX(training_import_artifact_from_memory)(cs ws, cs st, cs to, void* d) {
  T_(0, ws, st, to); RBuf* b = d; char c; int nc, nm; if (!b || !b->d || b->n < 6 || memcmp(b->d, "VART1\n", 6)) return fail(4000, "not a training artifact");
  if (t->busy) return fail(5000, "tool '%s' is busy", t->name);
  char *txt = strndup((char*)b->d + 6, b->n - 6), *sv = 0, *l = strtok_r(txt, "\n", &sv);
  if (!l || sscanf(l, "%c %d %d", &c, &nc, &nm) != 3 || c != t->cat || nc < 0 || nm < 0) { free(txt); return fail(4000, "the artifact is not one of a %s tool", tname(t)); }
  for (int i = 0; i < t->ncls; i++) free(t->cls[i]);
  free(t->cls); t->cls = 0; t->ncls = 0; free(t->m); t->m = calloc(nm + 1, sizeof(float)); t->nm = nm;
  for (int i = 0; i < nc && (l = strtok_r(0, "\n", &sv)); i++) { unesc(l); *PUSH(t->cls, t->ncls) = sdup(l); }
  for (int i = 0; i < nm && (l = strtok_r(0, "\n", &sv)); i++) t->m[i] = strtof(l, 0);
  free(txt); t->trained = 1; t->needs = 0; t->legacy = 0; inval(t); MOD; return 0;
}
EX(training_calculate_max_buffer_size)(cs ws, cs st, cs to, int32_t nc) { /* the largest view the training buffers hold */
  T_(0, ws, st, to); uint32_t mw = 0, mh = 0; for (int i = 0; i < s->nim; i++) if ((uint64_t)s->im[i].w * s->im[i].h > (uint64_t)mw * mh) { mw = s->im[i].w; mh = s->im[i].h; }
  kset(&w->p, F("%straining_parameters/max_buffer_size", TP(t)), F("%ux%u", mw, mh)); MOD; return 0;
}
/* the converter's old models: the stand-in cannot read another program's model files, so it takes a plain form of one */
static int tmi(const void* p, size_t n) { /* text whose root element is trained_model_info, after an optional XML declaration */
  char *s = p ? strndup(p, n) : 0, *q = s; size_t k = s ? strlen(s) : 0; int ok = s && k == n;
  if (ok) {
    q += strspn(q, " \t\r\n"); if (!strncmp(q, "<?xml", 5) && strstr(q, "?>")) q = strstr(q, "?>") + 2; q += strspn(q, " \t\r\n");
    while (k && isspace((unsigned char)s[k - 1])) s[--k] = 0;
    ok = !strncmp(q, "<trained_model_info", 19) && q[19] && strchr("> \t\r\n", q[19]) && k >= 21 && !strcmp(s + k - 21, "</trained_model_info>");
  }
  free(s); return ok;
}
EX(training_get_trained_model_info)(cs fn, void* b) { /* accepts only the plain form: a file holding a trained_model_info document, returned as it is */
  size_t n; char* d = rdfile(Z(fn), &n); if (!d) return fail(3000, "cannot read '%s'", Z(fn));
  if (!tmi(d, n)) { free(d); return fail(4000, "'%s' is not a trained model", Z(fn)); }
  S o = {d, n, n + 1}; return outs(b, &o);
}
EX(training_import_talmevo_model_from_memory)(cs ws, cs st, cs to, void* d) { /* accepts only the plain form: a trained_model_info document; the tool then needs training */
  T_(0, ws, st, to); RBuf* b = d; if (!b || !b->d || !tmi(b->d, b->n)) return fail(4000, "not a trained model");
  if (t->busy) return fail(5000, "tool '%s' is busy", t->name);
  free(t->m); t->m = 0; t->nm = 0; t->trained = 0; t->needs = 1; t->legacy = 1; inval(t); MOD; return 0;
}
/* label check: how well each label agrees with what the trained tool finds; Green unknown views */
EX(training_tool_label_checker)(cs ws, cs st, cs to, cs opt, cs gpu) {
  T_(0, ws, st, to); if (!t->trained) return fail(5000, "tool '%s' is not trained", t->name);
  for (int i = 0; i < s->nim; i++) {
    View* v = vget(t, &s->im[i]); Res* r = v && v->lab ? vres(t, &s->im[i]) : 0; if (!r || !r->ok) continue; double q = 0;
    if (t->cat == 'r') { double k = r->score / (2 * (r->th2 > 0 ? r->th2 : .1)); int bad = 0; for (int j = 0; j < v->nrg; j++) bad |= !v->rg[j].inner; q = bad ? fmin(1, k) : fmax(0, 1 - k); }
    else if (t->cat == 'g') { for (int j = 0; j < r->ntg; j++) if (v->ntg && !strcmp(t->cls[r->ti[j]], v->tg[0])) q = r->ts[j]; }
    else { int f = 0; for (int j = 0; j < v->nft; j++) for (int k = 0; k < r->nft; k++) if (!strcmp(v->ft[j].id, r->ft[k].id) && hypot(v->ft[j].x - r->ft[k].x, v->ft[j].y - r->ft[k].y) < r->ft[k].w / 2) { f++; break; } q = v->nft ? (double)f / v->nft : 1; }
    v->lc = 1; v->lq = q;
  }
  MOD; return 0;
}
EX(training_tool_clear_uncertainty)(cs ws, cs st, cs to, cs f) { T_(0, ws, st, to); FOR_IMG(f) View* v = vget(t, im); if (v) { v->lc = 0; v->lq = 0; } END MOD; return 0; }
EX(training_green_update_unknown_views)(cs ws, cs st, cs to, cs f) {
  T_(0, ws, st, to); CAT_('g'); FOR_IMG(f) View* v = vget(t, im); Res* r = v && v->lab ? vres(t, im) : 0; if (r && r->ok) v->unk = r->ntg && r->ts[0] < r->thr; END MOD; return 0;
}
/* Red baseline: the deviation the good labeled views show, taken off when processing/red/use_baseline is on */
EX(training_red_measure_baseline)(cs ws, cs st, cs to) {
  T_(0, ws, st, to); CAT_('r'); if (!t->trained) return fail(5000, "tool '%s' is not trained", t->name);
  cs ub = sdup(Z(tpar(t, "processing/red/use_baseline"))); kset(&w->p, F("%sprocessing/red/use_baseline", TP(t)), "false"); double bl = 0; int n = 0;
  for (int i = 0; i < s->nim; i++) {
    View* v = vget(t, &s->im[i]); int bad = 0; for (int j = 0; v && j < v->nrg; j++) bad |= !v->rg[j].inner;
    Res r; if (!v || !v->lab || bad || ipx(&s->im[i], w)) continue; proc(t, &s->im[i].px, &r); if (r.ok) { bl += r.score; n++; } rfree(&r);
  }
  kset(&w->p, F("%sprocessing/red/use_baseline", TP(t)), ub); free((char*)ub);
  kset(&w->p, F("%sprocessing/red/baseline", TP(t)), F("%g", n ? bl / n : 0)); inval(t); MOD; return 0;
}
/* Red assisted labelling: grey-level region growing from the caller's points, thresholding in its boxes; the
   suggestion is the trained tool's regions. It computes on the CPU: the "devices" it loads on are 0. */
EX(training_red_assisted_labeler_load_encoder)(cs gpu, void* b) { S o = {0}; sa(&o, "0"); return outs(b, &o); }
EX(training_red_assisted_labeler_load_decoder)(cs gpu, void* b) { S o = {0}; sa(&o, "0"); return outs(b, &o); }
EX(training_red_assisted_labeler_unload_encoder)(cs ws, cs st, cs to, int32_t gpu) { T_(0, ws, st, to); return 0; }
EX(training_red_assisted_labeler_unload_decoder)(cs ws, cs st, cs to, int32_t gpu) { T_(0, ws, st, to); return 0; }
#define AL_(key) T_(0, ws, st, to); CAT_('r'); Img* im = fkey(s, key); if (!im) return fail(3000, "view '%s' not found", Z(key)); TRY(ipx(im, w)); View* v = fvw(t, im->name, 1)
EX(training_red_assisted_labeler_encoding)(cs ws, cs st, cs to, cs key, cs fmt, int32_t gpu, int32_t force) { AL_(key); v->enc = 1; return 0; }
EX(training_red_assisted_labeler_unload_encoding)(cs ws, cs st, cs to, cs key) { AL_(key); v->enc = 0; return 0; }
static void algrow(const RImg* im, unsigned char* m, int x0, int y0, unsigned char val, double* dist) { /* flood from a point over pixels of about its grey */
  int W = im->w, H = im->h; if (x0 < 0 || y0 < 0 || x0 >= W || y0 >= H) return;
  double g0 = gpx(im, x0, y0); int *q = malloc(sizeof(int) * W * H), qh = 0, qt = 0; unsigned char* seen = calloc(W * H, 1); q[qt++] = y0 * W + x0; seen[y0 * W + x0] = 1;
  while (qh < qt) {
    int c = q[qh++], x = c % W, y = c / W; m[c] = val; dist[c] = fmin(dist[c], fabs(gpx(im, x, y) - g0));
    int nb[4] = {x > 0 ? c - 1 : -1, x < W - 1 ? c + 1 : -1, y > 0 ? c - W : -1, y < H - 1 ? c + W : -1};
    for (int k = 0; k < 4; k++) if (nb[k] >= 0 && !seen[nb[k]] && fabs(gpx(im, nb[k] % W, nb[k] / W) - g0) < .1) { seen[nb[k]] = 1; q[qt++] = nb[k]; }
  }
  free(q); free(seen);
}
static void alout(const RImg* im, unsigned char* m, double* dist, void* lab, void* logit) { /* the label and how sure each pixel is */
  int n = im->w * im->h; RImg* a = lab; RImg* b = logit; inew(a, im->w, im->h, 1, 0, 1); memcpy(a->d, m, n);
  inew(b, im->w, im->h, 1, 0, 1); for (int i = 0; i < n; i++) b->d[i] = (unsigned char)(255 * fmin(1, dist[i] / .1));
}
EX(training_red_assisted_labeler_decoding)(cs ws, cs st, cs to, cs key, int32_t gpu, const uint32_t* pts, U np, const uint32_t* box, U nb, void* prev, void* lab, void* logit) {
  AL_(key); if (!lab || !logit) return fail(4000, "no output image"); RImg* px = &im->px; int n = px->w * px->h;
  unsigned char* m = calloc(n, 1); double* dist = malloc(sizeof(double) * n); for (int i = 0; i < n; i++) dist[i] = 1;
  RImg* pv = prev; if (pv && iok(pv) && pv->w == px->w && pv->h == px->h) for (int y = 0; y < (int)px->h; y++) for (int x = 0; x < (int)px->w; x++) m[y * px->w + x] = gpx(pv, x, y) > .5 ? 255 : 0;
  for (U i = 0; i < nb && box; i++) { /* pixels apart from the box's border grey */
    int x0 = box[4 * i], y0 = box[4 * i + 1], x1 = fmin(box[4 * i + 2], px->w), y1 = fmin(box[4 * i + 3], px->h); double bg = 0; int k = 0;
    for (int x = x0; x < x1; x++) { bg += gpx(px, x, y0) + gpx(px, x, y1 - 1); k += 2; }
    bg /= k ? k : 1; for (int y = y0; y < y1; y++) for (int x = x0; x < x1; x++) { double e = fabs(gpx(px, x, y) - bg); m[y * px->w + x] = e > .1 ? 255 : 0; dist[y * px->w + x] = fabs(e - .1); }
  }
  for (int pass = 1; pass >= 0; pass--) { /* the prior's and the caller's points: positive ones grow, negative ones cut */
    for (cs p = Z(v->pri); *p;) { unsigned x, y, l; if (sscanf(p, "%u,%u,%u", &x, &y, &l) == 3 && (int)!!l == pass) algrow(px, m, x, y, l ? 255 : 0, dist); p += strcspn(p, ";"); p += !!*p; }
    for (U i = 0; i < np && pts; i++) if ((int)!!pts[3 * i + 2] == pass) algrow(px, m, pts[3 * i], pts[3 * i + 1], pts[3 * i + 2] ? 255 : 0, dist);
  }
  alout(px, m, dist, lab, logit); free(m); free(dist); return 0;
}
EX(training_red_assisted_labeler_suggest_initial_label)(cs ws, cs st, cs to, cs key, int32_t gpu, void* pts, void* lab, void* logit) {
  AL_(key); (void)v; if (!pts || !lab || !logit) return fail(4000, "no output"); RImg* px = &im->px; int n = px->w * px->h; Res r; proc(t, px, &r);
  unsigned char* m = calloc(n, 1); double* dist = malloc(sizeof(double) * n); int32_t* out = malloc(sizeof(int32_t) * (3 * (r.ok ? r.nrg : 0) + 1)); int k = 0;
  for (int i = 0; i < n; i++) dist[i] = 1;
  for (int i = 0; r.ok && i < r.nrg; i++) {
    Rg* q = &r.rg[i]; for (int y = (int)q->y0; y < (int)q->y1 && y < (int)px->h; y++) for (int x = (int)q->x0; x < (int)q->x1 && x < (int)px->w; x++) { m[y * px->w + x] = 255; dist[y * px->w + x] = q->score; }
    out[k++] = (int32_t)q->cx; out[k++] = (int32_t)q->cy; out[k++] = 1;
  }
  alout(px, m, dist, lab, logit); free(m); free(dist); rfree(&r); RBuf* o = pts; o->d = out; o->n = k; return 0;
}
EX(training_red_assisted_labeler_update_prior)(cs ws, cs st, cs to, cs key, int32_t gpu, const uint32_t* pts, U np, void* img) {
  AL_(key); S o = {0}; if (v->pri) sa(&o, "%s", v->pri);
  for (U i = 0; i < np && pts; i++) sa(&o, "%s%u,%u,%u", o.n ? ";" : "", pts[3 * i], pts[3 * i + 1], pts[3 * i + 2] ? 1 : 0);
  free(v->pri); v->pri = o.p; return 0;
}
EX(training_red_assisted_labeler_clear_prior)(cs ws, cs st, cs to, int32_t gpu, U pos, U neg) {
  T_(0, ws, st, to); CAT_('r');
  for (int i = 0; i < t->nv; i++) { View* v = &t->v[i]; S o = {0}; for (cs p = Z(v->pri); *p;) { unsigned x, y, l; size_t n = strcspn(p, ";"); if (sscanf(p, "%u,%u,%u", &x, &y, &l) == 3 && !(l ? pos : neg)) sa(&o, "%s%.*s", o.n ? ";" : "", (int)n, p); p += n; p += !!*p; } free(v->pri); v->pri = o.p; }
  return 0;
}

/* ================= runtime exports ================= */
static U ropen(cs name, cs path, const char* a, size_t n) {
  if (!name || !*name) return fail(4000, "empty workspace name");
  if (fws(1, name)) return fail(5000, "runtime workspace '%s' is already open", name);
  size_t k; const char* v = arget(a, n, "workspace.vws", &k); if (!v) return fail(4000, "'%s' is not a runtime workspace", Z(path));
  char* t = strndup(v, k); WS* w = wnew(1, name, Z(path)); rws(w, t, 0, 0); free(t);
  for (int i = 0; i < w->ns; i++) for (int j = 0; j < w->s[i]->nt; j++) { Tool* q = w->s[i]->t[j]; const char* d = *q->mfile ? arget(a, n, F("images/%s", q->mfile), &k) : 0; if (d) idec((const unsigned char*)d, k, &q->mask, 0); }
  logm("info", F("runtime workspace %s opened", name)); return 0;
}
EX(runtime_open_workspace_from_file)(cs name, cs path) {
  LK; if (!inited) return fail(6000, "the engine is not initialized");
  size_t n; char* a = rdfile(Z(path), &n); if (!a) return fail(3000, "cannot read '%s'", Z(path));
  U e = ropen(name, path, a, n); free(a); return e;
}
EX(runtime_open_workspace_from_file2)(cs name, cs path, cs gpu) { return raltefen_runtime_open_workspace_from_file(name, path); }
EX(runtime_open_workspace_from_memory)(cs name, void* d) { LK; if (!inited) return fail(6000, "the engine is not initialized"); RBuf* b = d; if (!b || !b->d) return fail(4000, "no workspace data"); return ropen(name, "", b->d, b->n); }
EX(runtime_close_workspace)(cs name) { W_(1, name); wdrop(w); return 0; }
EX(runtime_save_workspace)(cs name, cs path) { W_(1, name); if (!path || !*path) return fail(4000, "no path"); return arout(w, 0, path, 0, 0); }
EX(runtime_list_workspaces)(void* b) { LK; if (!inited) return fail(6000, "the engine is not initialized"); S o = {0}; xwslist(&o, 1); return outs(b, &o); }
EX(runtime_list_streams)(cs ws, void* b) { W_(1, ws); S o = {0}; xstreams(&o, w); return outs(b, &o); }
EX(runtime_list_tools)(cs ws, cs st, void* b) { S_(1, ws, st); S o = {0}; xtree(&o, s); return outs(b, &o); }
EX(runtime_get_parameter)(cs path, void* b) { LK; if (!inited) return fail(6000, "the engine is not initialized"); S o = {0}; U e = pget(1, path, &o); if (e) { free(o.p); return e; } return outs(b, &o); }
EX(runtime_set_parameter)(cs path, cs val) { LK; if (!inited) return fail(6000, "the engine is not initialized"); return pset(1, path, val); }
EX(runtime_list_parameters)(cs path, int32_t depth, void* b) { LK; if (!inited) return fail(6000, "the engine is not initialized"); S o = {0}; TRY(xparams(&o, 1, path)); return outs(b, &o); }
EX(runtime_tool_get_parameter)(cs ws, cs st, cs to, cs p, void* b) { T_(1, ws, st, to); return raltefen_runtime_get_parameter(F("workspaces/%s/%s%s", w->name, TP(t), Z(p)), b); }
EX(runtime_tool_set_parameter)(cs ws, cs st, cs to, cs p, cs v) { T_(1, ws, st, to); return pset(1, F("workspaces/%s/%s%s", w->name, TP(t), Z(p)), v); }
EX(runtime_tool_list_parameters)(cs ws, cs st, cs to, void* b) { T_(1, ws, st, to); return raltefen_runtime_list_parameters(F("workspaces/%s/%s", w->name, TP(t)), -1, b); }
EX(runtime_tool_get_info)(cs ws, cs st, cs to, void* b) {
  T_(1, ws, st, to); S o = {0}; cs k = t->cat == 'r' ? "class" : t->cat == 'g' ? "tag" : "feature", ks = t->cat == 'r' ? "classes" : t->cat == 'g' ? "tags" : "features";
  int opt = !strcmp(Z(tpar(t, "runtime_parameters/process_with_trt")), "true");
  sa(&o, "<tool_info optimized=\"%s\" optimize_target=\"%s\" type=\"%s\" trained=\"%s\"><known_%s>", TF(opt), opt ? E(tpar(t, "runtime_parameters/trt_mode")) : "", E(t->type), TF(t->trained), ks);
  for (int i = 0; i < t->ncls; i++) sa(&o, "<%s name=\"%s\"/>", k, E(t->cls[i]));
  sa(&o, "</known_%s><models/></tool_info>", ks); return outs(b, &o);
}
EX(runtime_process)(void* img, cs ws, cs st, cs to, cs n, cs par, cs gpu, void* b) { S_(1, ws, st); return smonce(s, img, to, n, b); }
EX(runtime_get_image)(void* img, cs ws, cs st, cs to, cs n, int32_t vi, void* out) { S_(1, ws, st); return smimg(s, to, F("%s[%d]", Z(n), vi), 0, out); }
EX(runtime_get_overlay)(cs ws, cs st, cs to, cs n, int32_t vi, cs opt, void* out) { S_(1, ws, st); return smimg(s, to, F("%s[%d]", Z(n), vi), 1, out); }
EX(runtime_create_batched_sample)(cs ws, cs st, cs n) { S_(1, ws, st); return smnew(s, n, 0); }
EX(runtime_free_batched_sample)(cs ws, cs st, cs n) { S_(1, ws, st); return smdel(s, n); }
EX(runtime_batched_sample_add_image)(cs ws, cs st, cs n, void* img) { S_(1, ws, st); return smadd(s, n, img); }
EX(runtime_batched_sample_process)(cs ws, cs st, cs to, cs n, cs gpu) { S_(1, ws, st); return smproc(s, n, to); }
EX(runtime_get_batched_sample)(cs ws, cs st, cs n, void* b) { S_(1, ws, st); return smget(s, n, b); }

/* ================= exports no job reaches: they answer 5000 naming themselves ================= */
NI(runtime_get_sample_json, cs a, cs b, cs c, void* d)
NI(training_blue_add_model, cs a, cs b, cs c, cs d) NI(training_export_artifact_to_file, cs a, cs b, cs c, cs d)
NI(training_export_artifact_to_file_by_type, cs a, cs b, cs c, U d, cs e)
NI(training_hpo_get_parameter, cs a, cs b, cs c, cs d, void* e) NI(training_hpo_get_train_info, cs a, cs b, cs c, U d, U e, void* f)
NI(training_hpo_interrupt, cs a, cs b, cs c) NI(training_hpo_pause, cs a, cs b, cs c) NI(training_hpo_resume, cs a, cs b, cs c)
NI(training_hpo_set_parameter, cs a, cs b, cs c, cs d, cs e) NI(training_hpo_train, cs a, cs b, cs c, U d, double e, U f, cs g, cs h)
NI(training_hpo_wait, cs a, cs b, cs c, U d) NI(training_import_artifact_from_file, cs a, cs b, cs c, cs d)
NI(training_import_talmevo_model_from_file, cs a, cs b, cs c, cs d)
NI(training_tool_get_mask, cs a, cs b, cs c, void* d)
NI(training_tool_set_mask, cs a, cs b, cs c, void* d)
