/* Stand-in for the native GardeTixEngine handwriting engine, reached through Library in
   Desktop/com.prilatro.gardetix.impl.engine/GardeTixEngineImp.cs. Like the real engine without a valid licence certificate, it refuses to
   create an engine (VO_INVALID_CERTIFICATE); with no engine, its other entry points fail with VO_NO_SUCH_ENGINE.
   voGetError reports the last error. */
#include <stddef.h>

#define VO_NO_SUCH_ENGINE 0x01010001
#define VO_INVALID_CERTIFICATE 0x01020001

static __thread int lastError;

static int fail(void) { lastError = VO_NO_SUCH_ENGINE; return 0; }
static int failInt(void) { fail(); return -1; }
static void *failPtr(void) { fail(); return NULL; }

void *voCreateEngine(unsigned version, const void *certificate, void *options) { lastError = VO_INVALID_CERTIFICATE; return NULL; }
unsigned char voDestroyEngine(void *engine) { return fail(); }
int voGetError(void *engine) { return lastError; }
void *voDelegateToFunctionPointer(void *function) { return function; }
char *voTypeToServiceName(void *engine, int type) { return failPtr(); }
void *voGetInterface(void *engine, int iface) { return failPtr(); }
int voImplements(void *engine, int type, int iface) { return failInt(); }
int voIsCompatible(void *engine, int type1, int type2) { return failInt(); }
unsigned char voGetTypeProperty(void *engine, int type, int property, void *address, unsigned size) { return fail(); }
unsigned char voSetTypeProperty(void *engine, int type, int property, void *address, unsigned size) { return fail(); }
void *voCreateObject(void *engine, int type) { return failPtr(); }
void *voCreateObjectEx(void *engine, int type, void *initializer, unsigned size) { return failPtr(); }
void *voLoadObject(void *engine, void *readFunc, void *stream) { return failPtr(); }
void *voMakeObject(void *engine, void *data, unsigned size) { return failPtr(); }
unsigned char voStoreObject(void *engine, void *obj, void *writeFunc, void *stream, unsigned options) { return fail(); }
void *voAcquireObject(void *engine, void *obj) { fail(); return (void *) 0xffffffffu; }
unsigned char voReleaseObject(void *engine, void *obj) { return fail(); }
int voIsSame(void *engine, void *obj1, void *obj2) { return failInt(); }
int voGetType(void *engine, void *obj) { return failInt(); }
unsigned char voGetProperty(void *engine, void *obj, int property, void *address, unsigned size) { return fail(); }
unsigned char voSetProperty(void *engine, void *obj, int property, void *address, unsigned size) { return fail(); }
unsigned char voIsAuthorized(void *engine, int arg1, int arg2) { return fail(); }

void voInvokeVoidInterfaceFunction(void *engine, void *address, int index, void *parameters, unsigned size) { fail(); }
unsigned char voInvokeBooleanInterfaceFunction(void *engine, void *address, int index, void *parameters, unsigned size) { return fail(); }
unsigned char voInvokeByteInterfaceFunction(void *engine, void *address, int index, void *parameters, unsigned size) { return fail(); }
short voInvokeShortInterfaceFunction(void *engine, void *address, int index, void *parameters, unsigned size) { return failInt(); }
int voInvokeIntInterfaceFunction(void *engine, void *address, int index, void *parameters, unsigned size) { return failInt(); }
long long voInvokeLongInterfaceFunction(void *engine, void *address, int index, void *parameters, unsigned size) { return fail(); }
float voInvokeFloatInterfaceFunction(void *engine, void *address, int index, void *parameters, unsigned size) { return failInt(); }
double voInvokeDoubleInterfaceFunction(void *engine, void *address, int index, void *parameters, unsigned size) { return failInt(); }
