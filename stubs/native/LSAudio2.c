/* Stands in for LSAudio2.dll, the native Paper Replay audio player behind LSAudioPlayer (010). It opens an
   ADTS AAC or RIFF WAV file, takes its length from the frame headers, and "plays" it by keeping time with a
   clock instead of a sound card; a watcher thread calls the end-of-clip callback when the time runs out. */
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

typedef void (*EndOfClipCallback)(void *);

typedef struct
{
    pthread_mutex_t lock;
    int length, base, paused, stopped;
    double speed, started;
    EndOfClipCallback callback;
    void *userdata;
} Player;

static double now_ms(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return t.tv_sec * 1000.0 + t.tv_nsec / 1e6;
}

static int clip_length(const char *file)
{
    static const int rates[] = { 96000, 88200, 64000, 48000, 44100, 32000, 24000, 22050, 16000, 12000, 11025, 8000, 7350 };
    FILE *f = fopen(file, "rb");
    unsigned char h[44];
    double ms = 0;
    if (!f)
        return -1;
    if (fread(h, 1, 12, f) == 12 && !memcmp(h, "RIFF", 4) && !memcmp(h + 8, "WAVE", 4))
    {
        unsigned int rate = 0;
        while (fread(h, 1, 8, f) == 8)
        {
            unsigned int size = h[4] | h[5] << 8 | h[6] << 16 | (unsigned int)h[7] << 24;
            if (!memcmp(h, "fmt ", 4) && size >= 16 && fread(h, 1, 16, f) == 16)
            {
                rate = h[8] | h[9] << 8 | h[10] << 16 | (unsigned int)h[11] << 24;
                size -= 16;
            }
            else if (!memcmp(h, "data", 4) && rate)
            {
                ms = size * 1000.0 / rate;
                break;
            }
            fseek(f, size + (size & 1), SEEK_CUR);
        }
        fclose(f);
        return rate ? (int)ms : -1;
    }
    fseek(f, 0, SEEK_SET);
    while (fread(h, 1, 7, f) == 7 && h[0] == 0xFF && (h[1] & 0xF6) == 0xF0)
    {
        int index = (h[2] >> 2) & 0xF, size = (h[3] & 3) << 11 | h[4] << 3 | h[5] >> 5;
        if (index > 12 || size < 7)
            break;
        ms += 1024.0 * ((h[6] & 3) + 1) * 1000 / rates[index];
        fseek(f, size - 7, SEEK_CUR);
    }
    fclose(f);
    return ms > 0 ? (int)ms : -1;
}

static int position(Player *p)
{
    int t = p->paused ? p->base : p->base + (int)((now_ms() - p->started) * p->speed);
    return t > p->length ? p->length : t;
}

static void *watch(void *arg)
{
    Player *p = arg;
    for (;;)
    {
        int ended;
        pthread_mutex_lock(&p->lock);
        ended = !p->stopped && !p->paused && position(p) >= p->length;
        if (ended || p->stopped)
            p->stopped = 1;
        pthread_mutex_unlock(&p->lock);
        if (ended && p->callback)
            p->callback(p->userdata);
        if (p->stopped)
            break;
        usleep(10000);
    }
    pthread_mutex_destroy(&p->lock);
    free(p);
    return NULL;
}

void *LS_PlayAudioFileStart(const char *file, int ms, float gain, float speed, EndOfClipCallback callback, void *userdata)
{
    pthread_t thread;
    int length = file ? clip_length(file) : -1;
    Player *p;
    if (length < 0 || !(p = calloc(1, sizeof(Player))))
        return NULL;
    pthread_mutex_init(&p->lock, NULL);
    p->length = length;
    p->base = ms < 0 ? 0 : ms > length ? length : ms;
    p->speed = speed;
    p->started = now_ms();
    p->callback = callback;
    p->userdata = userdata;
    if (pthread_create(&thread, NULL, watch, p))
    {
        free(p);
        return NULL;
    }
    pthread_detach(thread);
    return p;
}

void LS_PlayAudioFilePause(Player *p, int pause)
{
    pthread_mutex_lock(&p->lock);
    if (pause && !p->paused)
        p->base = position(p);
    else if (!pause && p->paused)
        p->started = now_ms();
    p->paused = pause != 0;
    pthread_mutex_unlock(&p->lock);
}

int LS_PlayAudioFileGetLength(Player *p)
{
    return p->length;
}

int LS_PlayAudioFileGetTime(Player *p)
{
    int t;
    pthread_mutex_lock(&p->lock);
    t = position(p);
    pthread_mutex_unlock(&p->lock);
    return t;
}

void LS_PlayAudioFileSetTime(Player *p, int ms)
{
    pthread_mutex_lock(&p->lock);
    p->base = ms < 0 ? 0 : ms > p->length ? p->length : ms;
    p->started = now_ms();
    pthread_mutex_unlock(&p->lock);
}

void LS_PlayAudioFileChangeGain(Player *p, float gain)
{
}

void LS_PlayAudioFileChangeSpeed(Player *p, float speed)
{
    pthread_mutex_lock(&p->lock);
    p->base = position(p);
    p->started = now_ms();
    p->speed = speed;
    pthread_mutex_unlock(&p->lock);
}

void LS_PlayAudioFileStop(Player *p)
{
    pthread_mutex_lock(&p->lock);
    p->stopped = 1;
    pthread_mutex_unlock(&p->lock);
}
