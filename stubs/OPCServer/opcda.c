/*
 * Stand-in for an OPC Data Access 1.0/2.0 server object, created by the CoCreateInstance of
 * ole32.c for every CLSID that the OPCENUM_SERVERS list names under a DA category.
 * Server interfaces: IOPCServer, IOPCBrowseServerAddressSpace, IOPCItemProperties. Group
 * interfaces: IOPCItemMgt, IOPCGroupStateMgt, IOPCSyncIO, IOPCAsyncIO2 and IConnectionPointContainer
 * (one IConnectionPoint for IOPCDataCallback). Only the members the client calls do work, the
 * others answer E_NOTIMPL.
 *
 * The items come from the text file named by OPCDA_ITEMS, read when a server is created and none
 * runs. One item a line, fields separated by tabs:
 *     item id<TAB>canonical VARTYPE (number)<TAB>initial value<TAB>access rights (R, W or RW)
 * Dots in item ids make the browse tree. The values live in memory, shared by all server objects
 * of the process (as the clients of one server process share it): writes change them, reads and
 * subscriptions report them. While the file is missing (or another one is named) the server counts
 * as stopped: creating one fails and the objects already handed out answer RPC_E_DISCONNECTED;
 * when the file is back, the next creation starts it again with the file's values.
 *
 * Buffers handed out are laid out as the client reads them and allocated with malloc, which is
 * what Mono's FreeCoTaskMem releases. Each group with an advised IOPCDataCallback has one worker
 * thread: it delivers the asynchronous results in order and, while the group is active, the
 * changed values of its active items at the group's update rate.
 */
#include <errno.h>
#include <fnmatch.h>
#include <math.h>
#include <pthread.h>
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

typedef int32_t HRESULT;
typedef uint32_t ULONG;
typedef uint16_t WCHAR;
typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;

#define S_OK ((HRESULT)0)
#define S_FALSE ((HRESULT)1)
#define E_NOTIMPL ((HRESULT)0x80004001)
#define E_NOINTERFACE ((HRESULT)0x80004002)
#define E_POINTER ((HRESULT)0x80004003)
#define E_FAIL ((HRESULT)0x80004005)
#define E_OUTOFMEMORY ((HRESULT)0x8007000E)
#define E_INVALIDARG ((HRESULT)0x80070057)
#define CLASS_E_NOAGGREGATION ((HRESULT)0x80040110)
#define CONNECT_E_NOCONNECTION ((HRESULT)0x80040200)
#define CONNECT_E_ADVISELIMIT ((HRESULT)0x80040201)
#define CONNECT_E_CANNOTCONNECT ((HRESULT)0x80040202)
#define CO_E_SERVER_EXEC_FAILURE ((HRESULT)0x80080005)
#define RPC_E_DISCONNECTED ((HRESULT)0x80010108)
#define OPC_E_INVALIDHANDLE ((HRESULT)0xC0040001)
#define OPC_E_BADTYPE ((HRESULT)0xC0040004)
#define OPC_E_BADRIGHTS ((HRESULT)0xC0040006)
#define OPC_E_UNKNOWNITEMID ((HRESULT)0xC0040007)
#define OPC_E_INVALIDITEMID ((HRESULT)0xC0040008)
#define OPC_E_RANGE ((HRESULT)0xC004000B)
#define OPC_E_DUPLICATENAME ((HRESULT)0xC004000C)
#define OPC_E_INVALID_PID ((HRESULT)0xC0040203)

#define OPC_QUALITY_GOOD 0xC0
#define OPC_QUALITY_OUT_OF_SERVICE 0x1C
#define OPC_DS_CACHE 1

#define VT_EMPTY 0
#define VT_I2 2
#define VT_I4 3
#define VT_R4 4
#define VT_R8 5
#define VT_DATE 7
#define VT_BSTR 8
#define VT_BOOL 11
#define VT_I1 16
#define VT_UI1 17
#define VT_UI2 18
#define VT_UI4 19
#define VT_I8 20
#define VT_UI8 21
#define VT_INT 22
#define VT_UINT 23

#define VARIANT_STRIDE 16
/* Mono reads a whole 24-byte VARIANT at each 16-byte step: room for the last one. */
#define VARIANT_TAIL 8
#define ITEM_DEF_SIZE (3 * (int)sizeof(void *) + 16)
#define ITEM_RESULT_SIZE (16 + (int)sizeof(void *))
#define ITEM_STATE_SIZE (16 + VARIANT_STRIDE)
#define SLOWEST_RATE 3600000u

/* Shared with opchda.c. */
int SameGuid(const GUID *left, const GUID *right);
char *ToUtf8(const WCHAR *text);
WCHAR *ToWideText(const char *text, int bstr);
char *CopyString(const char *text, size_t length);
int64_t Now(void);

static const GUID IID_IUnknown = { 0x00000000, 0x0000, 0x0000, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };
static const GUID IID_IConnectionPointContainer = { 0xB196B284, 0xBAB4, 0x101A, { 0xB6, 0x9C, 0x00, 0xAA, 0x00, 0x34, 0x1D, 0x07 } };
static const GUID IID_IConnectionPoint = { 0xB196B286, 0xBAB4, 0x101A, { 0xB6, 0x9C, 0x00, 0xAA, 0x00, 0x34, 0x1D, 0x07 } };
static const GUID IID_IOPCServer = { 0x39C13A4D, 0x011E, 0x11D0, { 0x96, 0x75, 0x00, 0x20, 0xAF, 0xD8, 0xAD, 0xB3 } };
static const GUID IID_IOPCBrowseServerAddressSpace = { 0x39C13A4F, 0x011E, 0x11D0, { 0x96, 0x75, 0x00, 0x20, 0xAF, 0xD8, 0xAD, 0xB3 } };
static const GUID IID_IOPCItemProperties = { 0x39C13A72, 0x011E, 0x11D0, { 0x96, 0x75, 0x00, 0x20, 0xAF, 0xD8, 0xAD, 0xB3 } };
static const GUID IID_IOPCGroupStateMgt = { 0x39C13A50, 0x011E, 0x11D0, { 0x96, 0x75, 0x00, 0x20, 0xAF, 0xD8, 0xAD, 0xB3 } };
static const GUID IID_IOPCSyncIO = { 0x39C13A52, 0x011E, 0x11D0, { 0x96, 0x75, 0x00, 0x20, 0xAF, 0xD8, 0xAD, 0xB3 } };
static const GUID IID_IOPCItemMgt = { 0x39C13A54, 0x011E, 0x11D0, { 0x96, 0x75, 0x00, 0x20, 0xAF, 0xD8, 0xAD, 0xB3 } };
static const GUID IID_IOPCDataCallback = { 0x39C13A70, 0x011E, 0x11D0, { 0x96, 0x75, 0x00, 0x20, 0xAF, 0xD8, 0xAD, 0xB3 } };
static const GUID IID_IOPCAsyncIO2 = { 0x39C13A71, 0x011E, 0x11D0, { 0x96, 0x75, 0x00, 0x20, 0xAF, 0xD8, 0xAD, 0xB3 } };

typedef struct Unknown Unknown;
typedef struct
{
	HRESULT (*QueryInterface)(Unknown *self, const GUID *iid, void **object);
	ULONG (*AddRef)(Unknown *self);
	ULONG (*Release)(Unknown *self);
} UnknownVtbl;
struct Unknown
{
	const UnknownVtbl *vtbl;
};

Unknown *CreateEnumString(char **names, int count, int position);

static HRESULT NotImplemented(void)
{
	return E_NOTIMPL;
}

/* ---- values ---- */

typedef struct
{
	int isText;
	double number;
	char *text;
} Value;

static int IsIntegerType(uint16_t vt)
{
	return vt == VT_I1 || vt == VT_UI1 || vt == VT_I2 || vt == VT_UI2 || vt == VT_I4 || vt == VT_UI4
		|| vt == VT_INT || vt == VT_UINT || vt == VT_I8 || vt == VT_UI8;
}

static int IsKnownType(uint16_t vt)
{
	return IsIntegerType(vt) || vt == VT_R4 || vt == VT_R8 || vt == VT_DATE || vt == VT_BSTR || vt == VT_BOOL;
}

/* Converts a value to the given type, as a server converts a write or a requested data type. */
static HRESULT Convert(const Value *value, uint16_t vt, Value *result)
{
	memset(result, 0, sizeof *result);
	if (vt == VT_BSTR)
	{
		char buffer[64];
		if (!value->isText)
		{
			snprintf(buffer, sizeof buffer, "%.15g", value->number);
		}
		result->isText = 1;
		result->text = value->isText ? CopyString(value->text, strlen(value->text)) : CopyString(buffer, strlen(buffer));
		return result->text != NULL ? S_OK : E_OUTOFMEMORY;
	}
	double number = value->number;
	if (value->isText)
	{
		char *end;
		if (vt == VT_BOOL && (strcasecmp(value->text, "true") == 0 || strcasecmp(value->text, "false") == 0))
		{
			number = strcasecmp(value->text, "true") == 0;
		}
		else
		{
			number = strtod(value->text, &end);
			if (*value->text == '\0' || *end != '\0')
			{
				return OPC_E_BADTYPE;
			}
		}
	}
	if (vt == VT_BOOL)
	{
		number = number != 0 ? -1 : 0;
	}
	else if (IsIntegerType(vt))
	{
		double low = 0, high = 0;
		number = nearbyint(number);
		switch (vt)
		{
			case VT_I1: low = -128; high = 127; break;
			case VT_UI1: high = 255; break;
			case VT_I2: low = -32768; high = 32767; break;
			case VT_UI2: high = 65535; break;
			case VT_I4: case VT_INT: low = -2147483648.0; high = 2147483647.0; break;
			case VT_UI4: case VT_UINT: high = 4294967295.0; break;
			case VT_I8: low = -9223372036854775808.0; high = 9223372036854775807.0; break;
			default: high = 18446744073709551615.0; break;
		}
		if (number < low || number > high)
		{
			return OPC_E_RANGE;
		}
	}
	else if (vt == VT_R4 && isfinite(number) && fabs(number) > 3.402823466e38)
	{
		return OPC_E_RANGE;
	}
	else if (!IsKnownType(vt))
	{
		return OPC_E_BADTYPE;
	}
	result->number = number;
	return S_OK;
}

/* Writes a VARIANT of the given type (the value is already of that type). */
static void WriteVariant(char *at, const Value *value, uint16_t vt)
{
	memset(at, 0, VARIANT_STRIDE);
	memcpy(at, &vt, 2);
	at += 8;
	if (vt == VT_BSTR)
	{
		WCHAR *bstr = ToWideText(value->text, 1);
		memcpy(at, &bstr, sizeof bstr);
		return;
	}
	double number = value->number;
	int64_t integer = (int64_t)number;
	uint64_t unsignedInteger = number > 0 ? (uint64_t)number : 0;
	float single = (float)number;
	switch (vt)
	{
		case VT_R4: memcpy(at, &single, 4); break;
		case VT_R8: case VT_DATE: memcpy(at, &number, 8); break;
		case VT_UI8: memcpy(at, &unsignedInteger, 8); break;
		case VT_I1: case VT_UI1: memcpy(at, &integer, 1); break;
		case VT_I2: case VT_UI2: case VT_BOOL: memcpy(at, &integer, 2); break;
		case VT_I8: memcpy(at, &integer, 8); break;
		default: memcpy(at, &integer, 4); break;
	}
}

/* Reads a VARIANT written by the client; the text of a VT_BSTR is copied. */
static HRESULT ReadVariant(const char *at, Value *value)
{
	uint16_t vt;
	const char *data = at + 8;
	memset(value, 0, sizeof *value);
	memcpy(&vt, at, 2);
	switch (vt)
	{
		case VT_I1: value->number = *(const int8_t *)data; break;
		case VT_UI1: value->number = *(const uint8_t *)data; break;
		case VT_I2: case VT_BOOL: { int16_t v; memcpy(&v, data, 2); value->number = v; break; }
		case VT_UI2: { uint16_t v; memcpy(&v, data, 2); value->number = v; break; }
		case VT_I4: case VT_INT: { int32_t v; memcpy(&v, data, 4); value->number = v; break; }
		case VT_UI4: case VT_UINT: { uint32_t v; memcpy(&v, data, 4); value->number = v; break; }
		case VT_I8: { int64_t v; memcpy(&v, data, 8); value->number = (double)v; break; }
		case VT_UI8: { uint64_t v; memcpy(&v, data, 8); value->number = (double)v; break; }
		case VT_R4: { float v; memcpy(&v, data, 4); value->number = v; break; }
		case VT_R8: case VT_DATE: memcpy(&value->number, data, 8); break;
		case VT_BSTR:
		{
			WCHAR *bstr;
			memcpy(&bstr, data, sizeof bstr);
			value->isText = 1;
			value->text = bstr != NULL ? ToUtf8(bstr) : CopyString("", 0);
			return value->text != NULL ? S_OK : E_OUTOFMEMORY;
		}
		default: return OPC_E_BADTYPE;
	}
	return S_OK;
}

static void FreeValue(Value *value)
{
	free(value->text);
	value->text = NULL;
}

/* ---- the item store, shared by every server object of the process ---- */

typedef struct
{
	char *id;
	uint16_t vt;
	int32_t rights;
	Value value;
	int64_t time;
	uint64_t changes;
} DaItem;

static pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t g_changed = PTHREAD_COND_INITIALIZER;
static struct
{
	int up;
	char *path;
	unsigned generation;
	int64_t startTime;
	int count;
	DaItem *items;
} g_store;

static void FreeItems(void)
{
	for (int i = 0; i < g_store.count; i++)
	{
		free(g_store.items[i].id);
		FreeValue(&g_store.items[i].value);
	}
	free(g_store.items);
	g_store.items = NULL;
	g_store.count = 0;
}

/* The file of the running server is still there (or, with no server running, a file is named). */
static int FileExists(void)
{
	const char *path = getenv("OPCDA_ITEMS");
	return path != NULL && access(path, R_OK) == 0 && (!g_store.up || strcmp(path, g_store.path) == 0);
}

/* Starts the server from the file (under the lock). */
static int StartStore(void)
{
	const char *path = getenv("OPCDA_ITEMS");
	FILE *file = path != NULL ? fopen(path, "r") : NULL;
	char line[2048];
	if (file == NULL)
	{
		return 0;
	}
	FreeItems();
	while (fgets(line, sizeof line, file) != NULL)
	{
		char *fields[4] = { NULL, NULL, NULL, NULL };
		char *cursor = line;
		line[strcspn(line, "\r\n")] = '\0';
		if (line[0] == '\0' || line[0] == '#')
		{
			continue;
		}
		for (int i = 0; i < 4 && cursor != NULL; i++)
		{
			fields[i] = cursor;
			cursor = strchr(cursor, '\t');
			if (cursor != NULL)
			{
				*cursor++ = '\0';
			}
		}
		DaItem item;
		Value initial = { 1, 0, fields[2] != NULL ? fields[2] : "" };
		memset(&item, 0, sizeof item);
		item.vt = fields[1] != NULL ? (uint16_t)strtol(fields[1], NULL, 0) : VT_R8;
		item.rights = fields[3] == NULL ? 3 : (strchr(fields[3], 'R') != NULL) | (strchr(fields[3], 'W') != NULL) << 1;
		if (!IsKnownType(item.vt) || Convert(&initial, item.vt, &item.value) != S_OK)
		{
			initial.text = "0";
			if (Convert(&initial, item.vt, &item.value) != S_OK)
			{
				continue;
			}
		}
		DaItem *grown = realloc(g_store.items, sizeof(DaItem) * (g_store.count + 1));
		if (grown == NULL)
		{
			FreeValue(&item.value);
			break;
		}
		item.id = CopyString(fields[0], strlen(fields[0]));
		item.time = Now();
		item.changes = 1;
		g_store.items = grown;
		g_store.items[g_store.count++] = item;
	}
	fclose(file);
	free(g_store.path);
	g_store.path = CopyString(path, strlen(path));
	g_store.up = 1;
	g_store.generation++;
	g_store.startTime = Now();
	return 1;
}

/* The objects of one start answer while the server runs (under the lock). */
static int Alive(unsigned generation)
{
	if (g_store.up && !FileExists())
	{
		g_store.up = 0;
		pthread_cond_broadcast(&g_changed);
	}
	return g_store.up && generation == g_store.generation;
}

static int FindItem(const char *id)
{
	for (int i = 0; id != NULL && i < g_store.count; i++)
	{
		if (strcmp(g_store.items[i].id, id) == 0)
		{
			return i;
		}
	}
	return -1;
}

static HRESULT *NewErrors(ULONG count)
{
	return calloc(count > 0 ? count : 1, sizeof(HRESULT));
}

/* ---- objects ---- */

typedef struct Callback Callback;
typedef struct
{
	HRESULT (*QueryInterface)(Callback *self, const GUID *iid, void **object);
	ULONG (*AddRef)(Callback *self);
	ULONG (*Release)(Callback *self);
	HRESULT (*OnDataChange)(Callback *self, ULONG transactionId, ULONG group, HRESULT masterQuality, HRESULT masterError,
		ULONG count, int32_t *clientIds, char *values, uint16_t *qualities, int64_t *times, HRESULT *errors);
	HRESULT (*OnReadComplete)(Callback *self, ULONG transactionId, ULONG group, HRESULT masterQuality, HRESULT masterError,
		ULONG count, int32_t *clientIds, char *values, uint16_t *qualities, int64_t *times, HRESULT *errors);
	HRESULT (*OnWriteComplete)(Callback *self, ULONG transactionId, ULONG group, HRESULT masterError, ULONG count,
		int32_t *clientIds, HRESULT *errors);
	HRESULT (*OnCancelComplete)(Callback *self, ULONG transactionId, ULONG group);
} CallbackVtbl;
struct Callback
{
	const CallbackVtbl *vtbl;
};

typedef struct
{
	int item;
	int32_t clientHandle;
	int active;
	uint16_t requestedType;
	int removed;
	uint64_t sentChanges;
} GroupItem;

typedef struct Request Request;
struct Request
{
	Request *next;
	int kind; /* 0 read, 1 write, 2 refresh, 3 cancel complete */
	ULONG transactionId;
	ULONG cancelId;
	ULONG count;
	int32_t *serverHandles;
	Value *values;
};

typedef struct Server Server;
typedef struct Group Group;

struct Server
{
	const void *serverVtbl;      /* IOPCServer (and IUnknown) */
	const void *browseVtbl;      /* IOPCBrowseServerAddressSpace */
	const void *propertiesVtbl;  /* IOPCItemProperties */
	volatile ULONG references;
	unsigned generation;
	char *vendor;
	char *position;
	int groupCount;
	Group **groups;
	uint32_t nextGroupHandle;
};

struct Group
{
	const void *itemMgtVtbl;     /* IOPCItemMgt (and IUnknown) */
	const void *stateVtbl;       /* IOPCGroupStateMgt */
	const void *syncVtbl;        /* IOPCSyncIO */
	const void *asyncVtbl;       /* IOPCAsyncIO2 */
	const void *containerVtbl;   /* IConnectionPointContainer */
	const void *pointVtbl;       /* IConnectionPoint */
	volatile ULONG references;
	Server *server;
	char *name;
	int active;
	int enabled;
	uint32_t updateRate;
	float deadband;
	int32_t timeBias;
	uint32_t locale;
	uint32_t clientHandle;
	uint32_t serverHandle;
	int removed;
	int itemCount;
	GroupItem *items;
	Callback *sink;
	int workerRunning;
	ULONG nextCancelId;
	Request *first, *last;
};

#define OBJECT_OF(type, self, member) ((type *)((char *)(self) - offsetof(type, member)))

static ULONG ServerAddRef(Server *server)
{
	return __sync_add_and_fetch(&server->references, 1);
}

static ULONG GroupRelease(Group *group);

static ULONG ServerRelease(Server *server)
{
	ULONG references = __sync_sub_and_fetch(&server->references, 1);
	if (references == 0)
	{
		free(server->groups);
		free(server->vendor);
		free(server->position);
		free(server);
	}
	return references;
}

static HRESULT ServerQueryInterface(Server *server, const GUID *iid, void **object)
{
	if (object == NULL)
	{
		return E_POINTER;
	}
	if (SameGuid(iid, &IID_IUnknown) || SameGuid(iid, &IID_IOPCServer))
	{
		*object = &server->serverVtbl;
	}
	else if (SameGuid(iid, &IID_IOPCBrowseServerAddressSpace))
	{
		*object = &server->browseVtbl;
	}
	else if (SameGuid(iid, &IID_IOPCItemProperties))
	{
		*object = &server->propertiesVtbl;
	}
	else
	{
		*object = NULL;
		return E_NOINTERFACE;
	}
	ServerAddRef(server);
	return S_OK;
}

static ULONG GroupAddRef(Group *group)
{
	return __sync_add_and_fetch(&group->references, 1);
}

static void FreeRequest(Request *request)
{
	for (ULONG i = 0; request->values != NULL && i < request->count; i++)
	{
		FreeValue(&request->values[i]);
	}
	free(request->values);
	free(request->serverHandles);
	free(request);
}

static ULONG GroupRelease(Group *group)
{
	ULONG references = __sync_sub_and_fetch(&group->references, 1);
	if (references == 0)
	{
		while (group->first != NULL)
		{
			Request *next = group->first->next;
			FreeRequest(group->first);
			group->first = next;
		}
		if (group->sink != NULL)
		{
			group->sink->vtbl->Release(group->sink);
		}
		ServerRelease(group->server);
		free(group->items);
		free(group->name);
		free(group);
	}
	return references;
}

static HRESULT GroupQueryInterface(Group *group, const GUID *iid, void **object)
{
	if (object == NULL)
	{
		return E_POINTER;
	}
	if (SameGuid(iid, &IID_IUnknown) || SameGuid(iid, &IID_IOPCItemMgt))
	{
		*object = &group->itemMgtVtbl;
	}
	else if (SameGuid(iid, &IID_IOPCGroupStateMgt))
	{
		*object = &group->stateVtbl;
	}
	else if (SameGuid(iid, &IID_IOPCSyncIO))
	{
		*object = &group->syncVtbl;
	}
	else if (SameGuid(iid, &IID_IOPCAsyncIO2))
	{
		*object = &group->asyncVtbl;
	}
	else if (SameGuid(iid, &IID_IConnectionPointContainer))
	{
		*object = &group->containerVtbl;
	}
	else
	{
		*object = NULL;
		return E_NOINTERFACE;
	}
	GroupAddRef(group);
	return S_OK;
}

#define DEFINE_UNKNOWN(prefix, type, member, query, addRef, release) \
	static HRESULT prefix##QueryInterface(void *self, const GUID *iid, void **object) { return query(OBJECT_OF(type, self, member), iid, object); } \
	static ULONG prefix##AddRef(void *self) { return addRef(OBJECT_OF(type, self, member)); } \
	static ULONG prefix##Release(void *self) { return release(OBJECT_OF(type, self, member)); }

DEFINE_UNKNOWN(Da, Server, serverVtbl, ServerQueryInterface, ServerAddRef, ServerRelease)
DEFINE_UNKNOWN(Browse, Server, browseVtbl, ServerQueryInterface, ServerAddRef, ServerRelease)
DEFINE_UNKNOWN(Properties, Server, propertiesVtbl, ServerQueryInterface, ServerAddRef, ServerRelease)
DEFINE_UNKNOWN(ItemMgt, Group, itemMgtVtbl, GroupQueryInterface, GroupAddRef, GroupRelease)
DEFINE_UNKNOWN(State, Group, stateVtbl, GroupQueryInterface, GroupAddRef, GroupRelease)
DEFINE_UNKNOWN(Sync, Group, syncVtbl, GroupQueryInterface, GroupAddRef, GroupRelease)
DEFINE_UNKNOWN(Async, Group, asyncVtbl, GroupQueryInterface, GroupAddRef, GroupRelease)
DEFINE_UNKNOWN(Container, Group, containerVtbl, GroupQueryInterface, GroupAddRef, GroupRelease)

/* Checks under the lock that the server of this object still runs. */
#define LOCK_ALIVE(server) \
	pthread_mutex_lock(&g_lock); \
	if (!Alive((server)->generation)) { pthread_mutex_unlock(&g_lock); return RPC_E_DISCONNECTED; }

/* ---- IOPCServer ---- */

static Group *FindGroup(Server *server, const char *name)
{
	for (int i = 0; i < server->groupCount; i++)
	{
		if (strcmp(server->groups[i]->name, name) == 0)
		{
			return server->groups[i];
		}
	}
	return NULL;
}

extern const void *GroupItemMgtMethods[], *GroupStateMethods[], *GroupSyncMethods[], *GroupAsyncMethods[],
	*GroupContainerMethods[], *GroupPointMethods[];

static HRESULT DaAddGroup(void *self, const WCHAR *name, int32_t active, ULONG requestedRate, ULONG clientGroup,
	int32_t *timeBias, float *deadband, ULONG locale, ULONG *serverGroup, ULONG *revisedRate, const GUID *iid, void **object)
{
	Server *server = OBJECT_OF(Server, self, serverVtbl);
	char generated[32];
	char *text = name != NULL ? ToUtf8(name) : CopyString("", 0);
	*object = NULL;
	if (text == NULL)
	{
		return E_OUTOFMEMORY;
	}
	LOCK_ALIVE(server)
	if (*text == '\0')
	{
		free(text);
		do
		{
			snprintf(generated, sizeof generated, "Group%u", server->nextGroupHandle + 1);
			server->nextGroupHandle++;
		}
		while (FindGroup(server, generated) != NULL);
		text = CopyString(generated, strlen(generated));
	}
	if (text == NULL || FindGroup(server, text) != NULL)
	{
		pthread_mutex_unlock(&g_lock);
		free(text);
		return text == NULL ? E_OUTOFMEMORY : OPC_E_DUPLICATENAME;
	}
	Group *group = calloc(1, sizeof(Group));
	Group **grown = group != NULL ? realloc(server->groups, sizeof(Group *) * (server->groupCount + 1)) : NULL;
	if (grown == NULL)
	{
		pthread_mutex_unlock(&g_lock);
		free(group);
		free(text);
		return E_OUTOFMEMORY;
	}
	server->groups = grown;
	server->groups[server->groupCount++] = group;
	group->itemMgtVtbl = GroupItemMgtMethods;
	group->stateVtbl = GroupStateMethods;
	group->syncVtbl = GroupSyncMethods;
	group->asyncVtbl = GroupAsyncMethods;
	group->containerVtbl = GroupContainerMethods;
	group->pointVtbl = GroupPointMethods;
	group->references = 1; /* the server's */
	group->server = server;
	ServerAddRef(server);
	group->name = text;
	group->active = active != 0;
	group->enabled = 1;
	group->updateRate = requestedRate < 10 ? 10 : requestedRate > SLOWEST_RATE ? SLOWEST_RATE : requestedRate;
	group->deadband = deadband != NULL ? *deadband : 0;
	group->timeBias = timeBias != NULL ? *timeBias : 0;
	group->locale = locale;
	group->clientHandle = clientGroup;
	group->serverHandle = ++server->nextGroupHandle;
	*serverGroup = group->serverHandle;
	*revisedRate = group->updateRate;
	HRESULT result = GroupQueryInterface(group, iid, object);
	pthread_mutex_unlock(&g_lock);
	return result < 0 ? result : group->updateRate != requestedRate ? (HRESULT)0x0004000D /* OPC_S_UNSUPPORTEDRATE */ : S_OK;
}

static const struct { HRESULT code; const char *text; } ErrorTexts[] =
{
	{ S_OK, "The operation succeeded." },
	{ OPC_E_INVALIDHANDLE, "The value of the handle is invalid." },
	{ OPC_E_BADTYPE, "The server cannot convert the data between the requested data type and the canonical data type." },
	{ OPC_E_BADRIGHTS, "The item's access rights do not allow the operation." },
	{ OPC_E_UNKNOWNITEMID, "The item is no longer available in the server address space." },
	{ OPC_E_INVALIDITEMID, "The item definition does not conform to the server's syntax." },
	{ OPC_E_RANGE, "The value was out of range." },
	{ OPC_E_DUPLICATENAME, "Duplicate name not allowed." },
	{ OPC_E_INVALID_PID, "The specified property ID is not valid for the item." },
	{ E_FAIL, "Unspecified error." },
	{ E_INVALIDARG, "The value of one or more parameters was not valid." },
};

static HRESULT DaGetErrorString(void *self, HRESULT error, ULONG locale, WCHAR **text)
{
	for (size_t i = 0; i < sizeof ErrorTexts / sizeof ErrorTexts[0]; i++)
	{
		if (ErrorTexts[i].code == error)
		{
			*text = ToWideText(ErrorTexts[i].text, 0);
			return *text != NULL ? S_OK : E_OUTOFMEMORY;
		}
	}
	*text = NULL;
	return E_INVALIDARG;
}

static HRESULT DaGetGroupByName(void *self, const WCHAR *name, const GUID *iid, void **object)
{
	Server *server = OBJECT_OF(Server, self, serverVtbl);
	char *text = ToUtf8(name);
	*object = NULL;
	LOCK_ALIVE(server)
	Group *group = text != NULL ? FindGroup(server, text) : NULL;
	HRESULT result = group != NULL ? GroupQueryInterface(group, iid, object) : E_INVALIDARG;
	pthread_mutex_unlock(&g_lock);
	free(text);
	return result;
}

/* OPCSERVERSTATUS as the client reads it: three FILETIMEs, state, group count, band width, three
   versions, the vendor text pointer at 44. */
static HRESULT DaGetStatus(void *self, char **status)
{
	Server *server = OBJECT_OF(Server, self, serverVtbl);
	int32_t state = 1, bandwidth = -1;
	int16_t versions[3] = { 2, 5, 0 };
	int64_t now = Now();
	*status = NULL;
	LOCK_ALIVE(server)
	int32_t groups = server->groupCount;
	int64_t start = g_store.startTime;
	pthread_mutex_unlock(&g_lock);
	char *block = calloc(1, 44 + sizeof(void *));
	WCHAR *vendor = ToWideText(server->vendor, 0);
	if (block == NULL || vendor == NULL)
	{
		free(block);
		free(vendor);
		return E_OUTOFMEMORY;
	}
	memcpy(block, &start, 8);
	memcpy(block + 8, &now, 8);
	memcpy(block + 16, &now, 8);
	memcpy(block + 24, &state, 4);
	memcpy(block + 28, &groups, 4);
	memcpy(block + 32, &bandwidth, 4);
	memcpy(block + 36, versions, 6);
	memcpy(block + 44, &vendor, sizeof vendor);
	*status = block;
	return S_OK;
}

static HRESULT DaRemoveGroup(void *self, ULONG serverGroup, int32_t force)
{
	Server *server = OBJECT_OF(Server, self, serverVtbl);
	LOCK_ALIVE(server)
	for (int i = 0; i < server->groupCount; i++)
	{
		Group *group = server->groups[i];
		if (group->serverHandle == serverGroup)
		{
			memmove(&server->groups[i], &server->groups[i + 1], sizeof(Group *) * (server->groupCount - i - 1));
			server->groupCount--;
			group->removed = 1;
			pthread_cond_broadcast(&g_changed);
			pthread_mutex_unlock(&g_lock);
			GroupRelease(group);
			return S_OK;
		}
	}
	pthread_mutex_unlock(&g_lock);
	return E_INVALIDARG;
}

static const void *ServerMethods[] =
{
	DaQueryInterface, DaAddRef, DaRelease,
	DaAddGroup, DaGetErrorString, DaGetGroupByName, DaGetStatus, DaRemoveGroup, NotImplemented
};

/* ---- IOPCBrowseServerAddressSpace: dotted item ids make the tree ---- */

/* The part of the id below the position, or NULL when the id is not under it. */
static const char *Below(const char *position, const char *id)
{
	size_t length = strlen(position);
	if (length == 0)
	{
		return id;
	}
	return strncmp(id, position, length) == 0 && id[length] == '.' ? id + length + 1 : NULL;
}

static int IsBranch(const char *path)
{
	for (int i = 0; *path != '\0' && i < g_store.count; i++)
	{
		if (Below(path, g_store.items[i].id) != NULL)
		{
			return 1;
		}
	}
	return 0;
}

static char *Join(const char *position, const char *name)
{
	size_t length = strlen(position);
	char *joined = malloc(length + strlen(name) + 2);
	if (joined != NULL)
	{
		sprintf(joined, length > 0 ? "%s.%s" : "%s%s", position, name);
	}
	return joined;
}

static HRESULT BrowseQueryOrganization(void *self, int32_t *type)
{
	*type = 1; /* OPC_NS_HIERARCHIAL */
	return S_OK;
}

static HRESULT BrowseChangeBrowsePosition(void *self, int32_t direction, const WCHAR *path)
{
	Server *server = OBJECT_OF(Server, self, browseVtbl);
	char *name = path != NULL ? ToUtf8(path) : CopyString("", 0);
	char *target = NULL;
	HRESULT result = E_INVALIDARG;
	if (name == NULL)
	{
		return E_OUTOFMEMORY;
	}
	LOCK_ALIVE(server)
	if (direction == 1 && *server->position != '\0')
	{
		char *dot = strrchr(server->position, '.');
		target = CopyString(server->position, dot != NULL ? (size_t)(dot - server->position) : 0);
	}
	else if (direction == 2 || direction == 3)
	{
		target = direction == 2 ? Join(server->position, name) : CopyString(name, strlen(name));
		if (target != NULL && *target != '\0' && !IsBranch(target))
		{
			free(target);
			target = NULL;
		}
	}
	if (target != NULL)
	{
		free(server->position);
		server->position = target;
		result = S_OK;
	}
	pthread_mutex_unlock(&g_lock);
	free(name);
	return result;
}

/* Branch 1, leaf 2, flat 3 (full ids of every item); the criteria is a wildcard pattern on the
   names; a data type or access rights filter keeps the leaves of that type and with those rights. */
static HRESULT BrowseOPCItemIDs(void *self, int32_t filterType, const WCHAR *criteria, uint16_t dataType, ULONG rights, Unknown **enumerator)
{
	Server *server = OBJECT_OF(Server, self, browseVtbl);
	char *pattern = criteria != NULL ? ToUtf8(criteria) : NULL;
	*enumerator = NULL;
	if (filterType < 1 || filterType > 3)
	{
		free(pattern);
		return E_INVALIDARG;
	}
	LOCK_ALIVE(server)
	char **names = calloc(g_store.count > 0 ? g_store.count : 1, sizeof(char *));
	int count = 0;
	for (int i = 0; names != NULL && i < g_store.count; i++)
	{
		const DaItem *item = &g_store.items[i];
		const char *rest = filterType == 3 ? item->id : Below(server->position, item->id);
		const char *dot = rest != NULL && filterType != 3 ? strchr(rest, '.') : NULL;
		char *name = NULL;
		if (rest == NULL || (filterType == 1) != (dot != NULL))
		{
			continue;
		}
		if (filterType != 1 && ((dataType != VT_EMPTY && dataType != item->vt) || (item->rights & rights) != rights))
		{
			continue;
		}
		name = CopyString(rest, dot != NULL ? (size_t)(dot - rest) : strlen(rest));
		if (name != NULL && pattern != NULL && *pattern != '\0' && fnmatch(pattern, name, 0) != 0)
		{
			free(name);
			name = NULL;
		}
		for (int k = 0; name != NULL && k < count; k++)
		{
			if (strcmp(names[k], name) == 0)
			{
				free(name);
				name = NULL;
			}
		}
		if (name != NULL)
		{
			names[count++] = name;
		}
	}
	pthread_mutex_unlock(&g_lock);
	*enumerator = names != NULL ? CreateEnumString(names, count, 0) : NULL;
	for (int k = 0; k < count; k++)
	{
		free(names[k]);
	}
	free(names);
	free(pattern);
	return *enumerator != NULL ? (count > 0 ? S_OK : S_FALSE) : E_OUTOFMEMORY;
}

static HRESULT BrowseGetItemID(void *self, const WCHAR *node, WCHAR **itemId)
{
	Server *server = OBJECT_OF(Server, self, browseVtbl);
	char *name = ToUtf8(node);
	HRESULT result = E_INVALIDARG;
	*itemId = NULL;
	LOCK_ALIVE(server)
	char *full = name != NULL ? Join(server->position, name) : NULL;
	if (full != NULL && (FindItem(full) >= 0 || IsBranch(full)))
	{
		*itemId = ToWideText(full, 0);
		result = S_OK;
	}
	pthread_mutex_unlock(&g_lock);
	free(name);
	free(full);
	return result;
}

/* The items have no access paths: an empty list. */
static HRESULT BrowseAccessPaths(void *self, const WCHAR *itemId, Unknown **enumerator)
{
	Server *server = OBJECT_OF(Server, self, browseVtbl);
	char *id = ToUtf8(itemId);
	*enumerator = NULL;
	LOCK_ALIVE(server)
	int found = FindItem(id) >= 0;
	pthread_mutex_unlock(&g_lock);
	free(id);
	if (!found)
	{
		return OPC_E_UNKNOWNITEMID;
	}
	*enumerator = CreateEnumString(NULL, 0, 0);
	return *enumerator != NULL ? S_FALSE : E_OUTOFMEMORY;
}

static const void *BrowseMethods[] =
{
	BrowseQueryInterface, BrowseAddRef, BrowseRelease,
	BrowseQueryOrganization, BrowseChangeBrowsePosition, BrowseOPCItemIDs, BrowseGetItemID, BrowseAccessPaths
};

/* ---- IOPCItemProperties: the standard properties 1 to 5 ---- */

static const struct { int32_t id; uint16_t vt; const char *description; } Properties[] =
{
	{ 1, VT_I2, "Item Canonical DataType" },
	{ 2, VT_EMPTY, "Item Value" },
	{ 3, VT_I2, "Item Quality" },
	{ 4, VT_DATE, "Item Timestamp" },
	{ 5, VT_I4, "Item Access Rights" },
};
#define PROPERTY_COUNT ((int)(sizeof Properties / sizeof Properties[0]))

static HRESULT PropertiesQueryAvailable(void *self, const WCHAR *itemId, ULONG *count, int32_t **ids, WCHAR ***descriptions, uint16_t **types)
{
	Server *server = OBJECT_OF(Server, self, propertiesVtbl);
	char *id = ToUtf8(itemId);
	*count = 0;
	*ids = NULL;
	*descriptions = NULL;
	*types = NULL;
	LOCK_ALIVE(server)
	int item = FindItem(id);
	uint16_t vt = item >= 0 ? g_store.items[item].vt : VT_EMPTY;
	pthread_mutex_unlock(&g_lock);
	free(id);
	if (item < 0)
	{
		return OPC_E_UNKNOWNITEMID;
	}
	*ids = malloc(sizeof(int32_t) * PROPERTY_COUNT);
	*descriptions = malloc(sizeof(WCHAR *) * PROPERTY_COUNT);
	*types = malloc(sizeof(uint16_t) * PROPERTY_COUNT);
	if (*ids == NULL || *descriptions == NULL || *types == NULL)
	{
		return E_OUTOFMEMORY;
	}
	for (int i = 0; i < PROPERTY_COUNT; i++)
	{
		(*ids)[i] = Properties[i].id;
		(*descriptions)[i] = ToWideText(Properties[i].description, 0);
		(*types)[i] = Properties[i].id == 2 ? vt : Properties[i].vt;
	}
	*count = PROPERTY_COUNT;
	return S_OK;
}

static HRESULT PropertiesGetItemProperties(void *self, const WCHAR *itemId, ULONG count, const int32_t *ids, char **values, HRESULT **errors)
{
	Server *server = OBJECT_OF(Server, self, propertiesVtbl);
	char *id = ToUtf8(itemId);
	HRESULT result = S_OK;
	*values = calloc(1, (size_t)VARIANT_STRIDE * (count > 0 ? count : 1) + VARIANT_TAIL);
	*errors = NewErrors(count);
	if (*values == NULL || *errors == NULL)
	{
		free(id);
		return E_OUTOFMEMORY;
	}
	LOCK_ALIVE(server)
	int index = FindItem(id);
	free(id);
	if (index < 0)
	{
		pthread_mutex_unlock(&g_lock);
		free(*values);
		free(*errors);
		*values = NULL;
		*errors = NULL;
		return OPC_E_UNKNOWNITEMID;
	}
	const DaItem *item = &g_store.items[index];
	for (ULONG i = 0; i < count; i++)
	{
		char *at = *values + (size_t)VARIANT_STRIDE * i;
		Value value = { 0, 0, NULL };
		switch (ids[i])
		{
			case 1: value.number = item->vt; WriteVariant(at, &value, VT_I2); break;
			case 2: WriteVariant(at, &item->value, item->vt); break;
			case 3: value.number = OPC_QUALITY_GOOD; WriteVariant(at, &value, VT_I2); break;
			case 4: value.number = item->time / 864000000000.0 - 109205; WriteVariant(at, &value, VT_DATE); break;
			case 5: value.number = item->rights; WriteVariant(at, &value, VT_I4); break;
			default: (*errors)[i] = OPC_E_INVALID_PID; result = S_FALSE; break;
		}
	}
	pthread_mutex_unlock(&g_lock);
	return result;
}

/* The standard properties have no item ids of their own. */
static HRESULT PropertiesLookupItemIDs(void *self, const WCHAR *itemId, ULONG count, const int32_t *ids, WCHAR ***newIds, HRESULT **errors)
{
	Server *server = OBJECT_OF(Server, self, propertiesVtbl);
	char *id = ToUtf8(itemId);
	LOCK_ALIVE(server)
	int index = FindItem(id);
	pthread_mutex_unlock(&g_lock);
	free(id);
	*newIds = NULL;
	*errors = NULL;
	if (index < 0)
	{
		return OPC_E_UNKNOWNITEMID;
	}
	*newIds = calloc(count > 0 ? count : 1, sizeof(WCHAR *));
	*errors = NewErrors(count);
	for (ULONG i = 0; *errors != NULL && i < count; i++)
	{
		(*errors)[i] = OPC_E_INVALID_PID;
	}
	return *newIds != NULL && *errors != NULL ? S_FALSE : E_OUTOFMEMORY;
}

static const void *PropertiesMethods[] =
{
	PropertiesQueryInterface, PropertiesAddRef, PropertiesRelease,
	PropertiesQueryAvailable, PropertiesGetItemProperties, PropertiesLookupItemIDs
};

/* ---- IOPCItemMgt ---- */

/* Item of a live handle, or NULL (under the lock). */
static GroupItem *HandleItem(Group *group, int32_t handle)
{
	if (handle < 1 || handle > group->itemCount || group->items[handle - 1].removed)
	{
		return NULL;
	}
	return &group->items[handle - 1];
}

/* OPCITEMDEF as the client writes it: access path, item id, active, client handle, blob size,
   blob pointer, requested type. OPCITEMRESULT as it reads it: server handle, canonical type,
   access rights, blob size, blob pointer. */
static HRESULT AddOrValidate(Group *group, ULONG count, const char *definitions, char **results, HRESULT **errors, int add)
{
	HRESULT result = S_OK;
	*results = calloc(count > 0 ? count : 1, ITEM_RESULT_SIZE);
	*errors = NewErrors(count);
	if (*results == NULL || *errors == NULL)
	{
		return E_OUTOFMEMORY;
	}
	LOCK_ALIVE(group->server)
	for (ULONG i = 0; i < count; i++)
	{
		const char *definition = definitions + (size_t)ITEM_DEF_SIZE * i;
		char *record = *results + (size_t)ITEM_RESULT_SIZE * i;
		WCHAR *wideId;
		int32_t active, clientHandle;
		uint16_t requested;
		Value converted;
		memcpy(&wideId, definition + sizeof(void *), sizeof wideId);
		memcpy(&active, definition + 2 * sizeof(void *), 4);
		memcpy(&clientHandle, definition + 2 * sizeof(void *) + 4, 4);
		memcpy(&requested, definition + 3 * sizeof(void *) + 12, 2);
		char *id = wideId != NULL ? ToUtf8(wideId) : NULL;
		int index = FindItem(id);
		(*errors)[i] = id == NULL || *id == '\0' ? OPC_E_INVALIDITEMID : index < 0 ? OPC_E_UNKNOWNITEMID : S_OK;
		free(id);
		if ((*errors)[i] == S_OK && requested != VT_EMPTY)
		{
			(*errors)[i] = Convert(&g_store.items[index].value, requested, &converted) == S_OK ? S_OK : OPC_E_BADTYPE;
			if ((*errors)[i] == S_OK)
			{
				FreeValue(&converted);
			}
		}
		if ((*errors)[i] != S_OK)
		{
			result = S_FALSE;
			continue;
		}
		int32_t handle = 0, rights = g_store.items[index].rights;
		if (add)
		{
			GroupItem *grown = realloc(group->items, sizeof(GroupItem) * (group->itemCount + 1));
			if (grown == NULL)
			{
				(*errors)[i] = E_OUTOFMEMORY;
				result = S_FALSE;
				continue;
			}
			group->items = grown;
			GroupItem *added = &group->items[group->itemCount];
			memset(added, 0, sizeof *added);
			added->item = index;
			added->clientHandle = clientHandle;
			added->active = active != 0;
			added->requestedType = requested;
			handle = ++group->itemCount;
		}
		memcpy(record, &handle, 4);
		memcpy(record + 4, &g_store.items[index].vt, 2);
		memcpy(record + 8, &rights, 4);
	}
	pthread_cond_broadcast(&g_changed);
	pthread_mutex_unlock(&g_lock);
	return result;
}

static HRESULT ItemMgtAddItems(void *self, ULONG count, const char *definitions, char **results, HRESULT **errors)
{
	return AddOrValidate(OBJECT_OF(Group, self, itemMgtVtbl), count, definitions, results, errors, 1);
}

static HRESULT ItemMgtValidateItems(void *self, ULONG count, const char *definitions, int32_t blobUpdate, char **results, HRESULT **errors)
{
	return AddOrValidate(OBJECT_OF(Group, self, itemMgtVtbl), count, definitions, results, errors, 0);
}

/* Removes (active < 0) or (de)activates items. */
static HRESULT ChangeItems(Group *group, ULONG count, const int32_t *handles, int active, HRESULT **errors)
{
	HRESULT result = S_OK;
	*errors = NewErrors(count);
	if (*errors == NULL)
	{
		return E_OUTOFMEMORY;
	}
	LOCK_ALIVE(group->server)
	for (ULONG i = 0; i < count; i++)
	{
		GroupItem *item = HandleItem(group, handles[i]);
		if (item == NULL)
		{
			(*errors)[i] = OPC_E_INVALIDHANDLE;
			result = S_FALSE;
		}
		else if (active < 0)
		{
			item->removed = 1;
		}
		else
		{
			if (active && !item->active)
			{
				item->sentChanges = 0;
			}
			item->active = active;
		}
	}
	pthread_cond_broadcast(&g_changed);
	pthread_mutex_unlock(&g_lock);
	return result;
}

static HRESULT ItemMgtRemoveItems(void *self, ULONG count, const int32_t *handles, HRESULT **errors)
{
	return ChangeItems(OBJECT_OF(Group, self, itemMgtVtbl), count, handles, -1, errors);
}

static HRESULT ItemMgtSetActiveState(void *self, ULONG count, const int32_t *handles, int32_t active, HRESULT **errors)
{
	return ChangeItems(OBJECT_OF(Group, self, itemMgtVtbl), count, handles, active != 0, errors);
}

const void *GroupItemMgtMethods[] =
{
	ItemMgtQueryInterface, ItemMgtAddRef, ItemMgtRelease,
	ItemMgtAddItems, ItemMgtValidateItems, ItemMgtRemoveItems, ItemMgtSetActiveState,
	NotImplemented, NotImplemented, NotImplemented
};

/* ---- IOPCGroupStateMgt ---- */

static HRESULT StateGetState(void *self, ULONG *updateRate, int32_t *active, WCHAR **name, int32_t *timeBias,
	float *deadband, ULONG *locale, ULONG *clientGroup, ULONG *serverGroup)
{
	Group *group = OBJECT_OF(Group, self, stateVtbl);
	LOCK_ALIVE(group->server)
	*updateRate = group->updateRate;
	*active = group->active;
	*name = ToWideText(group->name, 0);
	*timeBias = group->timeBias;
	*deadband = group->deadband;
	*locale = group->locale;
	*clientGroup = group->clientHandle;
	*serverGroup = group->serverHandle;
	pthread_mutex_unlock(&g_lock);
	return S_OK;
}

/* A null pointer leaves that setting as it is. */
static HRESULT StateSetState(void *self, const ULONG *requestedRate, ULONG *revisedRate, const int32_t *active,
	const int32_t *timeBias, const float *deadband, const ULONG *locale, const ULONG *clientGroup)
{
	Group *group = OBJECT_OF(Group, self, stateVtbl);
	if (deadband != NULL && (*deadband < 0 || *deadband > 100))
	{
		return E_INVALIDARG;
	}
	LOCK_ALIVE(group->server)
	if (requestedRate != NULL)
	{
		group->updateRate = *requestedRate < 10 ? 10 : *requestedRate > SLOWEST_RATE ? SLOWEST_RATE : *requestedRate;
	}
	if (active != NULL && (*active != 0) != group->active)
	{
		group->active = *active != 0;
		for (int i = 0; group->active && i < group->itemCount; i++)
		{
			group->items[i].sentChanges = 0;
		}
	}
	if (timeBias != NULL)
	{
		group->timeBias = *timeBias;
	}
	if (deadband != NULL)
	{
		group->deadband = *deadband;
	}
	if (locale != NULL)
	{
		group->locale = *locale;
	}
	if (clientGroup != NULL)
	{
		group->clientHandle = *clientGroup;
	}
	if (revisedRate != NULL)
	{
		*revisedRate = group->updateRate;
	}
	HRESULT result = requestedRate != NULL && *requestedRate != group->updateRate ? (HRESULT)0x0004000D : S_OK;
	pthread_cond_broadcast(&g_changed);
	pthread_mutex_unlock(&g_lock);
	return result;
}

static HRESULT StateSetName(void *self, const WCHAR *name)
{
	Group *group = OBJECT_OF(Group, self, stateVtbl);
	char *text = ToUtf8(name);
	if (text == NULL || *text == '\0')
	{
		free(text);
		return E_INVALIDARG;
	}
	LOCK_ALIVE(group->server)
	Group *other = FindGroup(group->server, text);
	if (other != NULL && other != group)
	{
		pthread_mutex_unlock(&g_lock);
		free(text);
		return OPC_E_DUPLICATENAME;
	}
	free(group->name);
	group->name = text;
	pthread_mutex_unlock(&g_lock);
	return S_OK;
}

const void *GroupStateMethods[] =
{
	StateQueryInterface, StateAddRef, StateRelease, StateGetState, StateSetState, StateSetName, NotImplemented
};

/* ---- reads and writes ---- */

/* Fills one value of a read (under the lock): the requested type, out of service from the cache
   of an inactive item or group. */
static HRESULT ReadItem(Group *group, GroupItem *item, int fromCache, int64_t *time, uint16_t *quality, char *variant)
{
	const DaItem *stored = &g_store.items[item->item];
	uint16_t vt = item->requestedType != VT_EMPTY ? item->requestedType : stored->vt;
	Value converted;
	memset(variant, 0, VARIANT_STRIDE);
	*time = stored->time;
	*quality = OPC_QUALITY_GOOD;
	if ((stored->rights & 1) == 0)
	{
		return OPC_E_BADRIGHTS;
	}
	if (fromCache && (!group->active || !item->active))
	{
		*quality = OPC_QUALITY_OUT_OF_SERVICE;
		return S_OK;
	}
	HRESULT result = Convert(&stored->value, vt, &converted);
	if (result == S_OK)
	{
		WriteVariant(variant, &converted, vt);
		FreeValue(&converted);
	}
	return result;
}

/* Writes one value to the store (under the lock) and wakes the subscriptions. */
static HRESULT WriteItem(GroupItem *item, const Value *value)
{
	DaItem *stored = &g_store.items[item->item];
	Value converted;
	if ((stored->rights & 2) == 0)
	{
		return OPC_E_BADRIGHTS;
	}
	HRESULT result = Convert(value, stored->vt, &converted);
	if (result == S_OK)
	{
		FreeValue(&stored->value);
		stored->value = converted;
		stored->time = Now();
		stored->changes++;
		pthread_cond_broadcast(&g_changed);
	}
	return result;
}

/* OPCITEMSTATE as the client reads it: client handle, FILETIME at 4, quality at 12, VARIANT at 16. */
static HRESULT SyncRead(void *self, int32_t source, ULONG count, const int32_t *handles, char **states, HRESULT **errors)
{
	Group *group = OBJECT_OF(Group, self, syncVtbl);
	HRESULT result = S_OK;
	*states = calloc(1, (size_t)ITEM_STATE_SIZE * (count > 0 ? count : 1) + VARIANT_TAIL);
	*errors = NewErrors(count);
	if (*states == NULL || *errors == NULL)
	{
		return E_OUTOFMEMORY;
	}
	LOCK_ALIVE(group->server)
	for (ULONG i = 0; i < count; i++)
	{
		char *state = *states + (size_t)ITEM_STATE_SIZE * i;
		GroupItem *item = HandleItem(group, handles[i]);
		int64_t time = 0;
		uint16_t quality = 0;
		(*errors)[i] = item != NULL ? ReadItem(group, item, source == OPC_DS_CACHE, &time, &quality, state + 16) : OPC_E_INVALIDHANDLE;
		if ((*errors)[i] != S_OK)
		{
			result = S_FALSE;
			continue;
		}
		memcpy(state, &item->clientHandle, 4);
		memcpy(state + 4, &time, 8);
		memcpy(state + 12, &quality, 2);
	}
	pthread_mutex_unlock(&g_lock);
	return result;
}

static HRESULT SyncWrite(void *self, ULONG count, const int32_t *handles, const char *values, HRESULT **errors)
{
	Group *group = OBJECT_OF(Group, self, syncVtbl);
	HRESULT result = S_OK;
	*errors = NewErrors(count);
	if (*errors == NULL)
	{
		return E_OUTOFMEMORY;
	}
	LOCK_ALIVE(group->server)
	for (ULONG i = 0; i < count; i++)
	{
		GroupItem *item = HandleItem(group, handles[i]);
		Value value;
		(*errors)[i] = item == NULL ? OPC_E_INVALIDHANDLE : ReadVariant(values + (size_t)VARIANT_STRIDE * i, &value);
		if ((*errors)[i] == S_OK)
		{
			(*errors)[i] = WriteItem(item, &value);
			FreeValue(&value);
		}
		if ((*errors)[i] != S_OK)
		{
			result = S_FALSE;
		}
	}
	pthread_mutex_unlock(&g_lock);
	return result;
}

const void *GroupSyncMethods[] =
{
	SyncQueryInterface, SyncAddRef, SyncRelease, SyncRead, SyncWrite
};

/* ---- asynchronous requests and subscriptions: one worker thread per advised group ---- */

/* Reads values for a callback (under the lock): every active item that changed since it was last
   sent (subscription), or the given handles / all active items (read, refresh). */
static ULONG CollectValues(Group *group, const int32_t *handles, ULONG handleCount, int changedOnly,
	int32_t *clientIds, char *values, uint16_t *qualities, int64_t *times, HRESULT *errors, HRESULT *masterQuality, HRESULT *masterError)
{
	ULONG count = 0;
	int total = handles != NULL ? (int)handleCount : group->itemCount;
	*masterQuality = S_OK;
	*masterError = S_OK;
	for (int i = 0; i < total; i++)
	{
		GroupItem *item = HandleItem(group, handles != NULL ? handles[i] : i + 1);
		if (item == NULL || (handles == NULL && !item->active))
		{
			continue;
		}
		const DaItem *stored = &g_store.items[item->item];
		if (changedOnly && item->sentChanges == stored->changes)
		{
			continue;
		}
		if (handles == NULL)
		{
			item->sentChanges = stored->changes;
		}
		clientIds[count] = item->clientHandle;
		errors[count] = ReadItem(group, item, 0, &times[count], &qualities[count], values + (size_t)VARIANT_STRIDE * count);
		if (errors[count] != S_OK)
		{
			*masterError = S_FALSE;
		}
		if ((qualities[count] & 0xC0) != OPC_QUALITY_GOOD)
		{
			*masterQuality = S_FALSE;
		}
		count++;
	}
	return count;
}

static void FreeVariants(char *values, ULONG count)
{
	for (ULONG i = 0; values != NULL && i < count; i++)
	{
		uint16_t vt;
		memcpy(&vt, values + (size_t)VARIANT_STRIDE * i, 2);
		if (vt == VT_BSTR)
		{
			char *bstr;
			memcpy(&bstr, values + (size_t)VARIANT_STRIDE * i + 8, sizeof bstr);
			free(bstr - 4);
		}
	}
}

/* Runs one request or one subscription scan: called under the lock, returns with it held; the
   sink is called without it. Returns 0 when there was nothing to send. */
static int Deliver(Group *group, Request *request)
{
	int size = group->itemCount + (request != NULL ? (int)request->count : 0) + 1;
	int32_t *clientIds = calloc(size, sizeof(int32_t));
	char *values = calloc(1, (size_t)VARIANT_STRIDE * size + VARIANT_TAIL);
	uint16_t *qualities = calloc(size, sizeof(uint16_t));
	int64_t *times = calloc(size, sizeof(int64_t));
	HRESULT *errors = calloc(size, sizeof(HRESULT));
	HRESULT masterQuality = S_OK, masterError = S_OK;
	ULONG count = 0;
	Callback *sink = group->sink;
	uint32_t groupHandle = group->clientHandle;
	int sent = 0;
	if (clientIds == NULL || values == NULL || qualities == NULL || times == NULL || errors == NULL)
	{
		goto done;
	}
	if (request == NULL || request->kind == 2)
	{
		count = CollectValues(group, NULL, 0, request == NULL, clientIds, values, qualities, times, errors, &masterQuality, &masterError);
	}
	else if (request->kind == 0)
	{
		count = CollectValues(group, request->serverHandles, request->count, 0, clientIds, values, qualities, times, errors, &masterQuality, &masterError);
	}
	else if (request->kind == 1)
	{
		for (ULONG i = 0; i < request->count; i++)
		{
			GroupItem *item = HandleItem(group, request->serverHandles[i]);
			errors[i] = item != NULL ? WriteItem(item, &request->values[i]) : OPC_E_INVALIDHANDLE;
			clientIds[i] = item != NULL ? item->clientHandle : 0;
			if (errors[i] != S_OK)
			{
				masterError = S_FALSE;
			}
		}
		count = request->count;
	}
	if (sink == NULL || (request == NULL && count == 0))
	{
		goto done;
	}
	sent = 1;
	sink->vtbl->AddRef(sink);
	pthread_mutex_unlock(&g_lock);
	if (request == NULL || request->kind == 2)
	{
		sink->vtbl->OnDataChange(sink, request != NULL ? request->transactionId : 0, groupHandle, masterQuality, masterError,
			count, clientIds, values, qualities, times, errors);
	}
	else if (request->kind == 0)
	{
		sink->vtbl->OnReadComplete(sink, request->transactionId, groupHandle, masterQuality, masterError,
			count, clientIds, values, qualities, times, errors);
	}
	else if (request->kind == 1)
	{
		sink->vtbl->OnWriteComplete(sink, request->transactionId, groupHandle, masterError, count, clientIds, errors);
	}
	else
	{
		sink->vtbl->OnCancelComplete(sink, request->transactionId, groupHandle);
	}
	sink->vtbl->Release(sink);
	pthread_mutex_lock(&g_lock);
done:
	FreeVariants(values, count);
	free(clientIds);
	free(values);
	free(qualities);
	free(times);
	free(errors);
	return sent;
}

/* The worker holds a reference to the group and ends when the group is unadvised or removed. */
static void *Worker(void *argument)
{
	Group *group = argument;
	struct timespec next;
	clock_gettime(CLOCK_REALTIME, &next);
	pthread_mutex_lock(&g_lock);
	while (group->sink != NULL && !group->removed)
	{
		struct timespec now;
		if (!Alive(group->server->generation))
		{
			pthread_cond_wait(&g_changed, &g_lock);
			continue;
		}
		Request *request = group->first;
		if (request != NULL)
		{
			group->first = request->next;
			if (group->first == NULL)
			{
				group->last = NULL;
			}
			Deliver(group, request);
			FreeRequest(request);
			continue;
		}
		clock_gettime(CLOCK_REALTIME, &now);
		if (now.tv_sec > next.tv_sec || (now.tv_sec == next.tv_sec && now.tv_nsec >= next.tv_nsec))
		{
			if (group->active && group->enabled)
			{
				Deliver(group, NULL);
			}
			next = now;
			next.tv_sec += group->updateRate / 1000;
			next.tv_nsec += (long)(group->updateRate % 1000) * 1000000L;
			if (next.tv_nsec >= 1000000000L)
			{
				next.tv_sec++;
				next.tv_nsec -= 1000000000L;
			}
			continue;
		}
		pthread_cond_timedwait(&g_changed, &g_lock, &next);
	}
	group->workerRunning = 0;
	pthread_mutex_unlock(&g_lock);
	GroupRelease(group);
	return NULL;
}

/* Starts the worker of an advised group (under the lock). */
static void StartWorker(Group *group)
{
	pthread_t worker;
	pthread_attr_t attributes;
	if (group->workerRunning)
	{
		return;
	}
	pthread_attr_init(&attributes);
	pthread_attr_setdetachstate(&attributes, PTHREAD_CREATE_DETACHED);
	GroupAddRef(group);
	group->workerRunning = pthread_create(&worker, &attributes, Worker, group) == 0;
	pthread_attr_destroy(&attributes);
	if (!group->workerRunning)
	{
		__sync_sub_and_fetch(&group->references, 1);
	}
}

static void WakeWorker(void)
{
	pthread_cond_broadcast(&g_changed);
}

/* Queues a request (under the lock). */
static void Enqueue(Group *group, Request *request, ULONG *cancelId)
{
	request->cancelId = *cancelId = ++group->nextCancelId;
	request->next = NULL;
	if (group->last != NULL)
	{
		group->last->next = request;
	}
	else
	{
		group->first = request;
	}
	group->last = request;
	WakeWorker();
}

/* Keeps the valid handles of a read or write; the invalid ones get their error now. */
static HRESULT NewRequest(Group *group, int kind, ULONG transactionId, ULONG count, const int32_t *handles,
	const char *values, ULONG *cancelId, HRESULT **errors)
{
	HRESULT result = S_OK;
	Request *request = calloc(1, sizeof(Request));
	*errors = NewErrors(count);
	if (request == NULL || *errors == NULL || (request->serverHandles = calloc(count > 0 ? count : 1, sizeof(int32_t))) == NULL
		|| (values != NULL && (request->values = calloc(count > 0 ? count : 1, sizeof(Value))) == NULL))
	{
		if (request != NULL)
		{
			FreeRequest(request);
		}
		return E_OUTOFMEMORY;
	}
	LOCK_ALIVE(group->server)
	if (group->sink == NULL)
	{
		pthread_mutex_unlock(&g_lock);
		FreeRequest(request);
		return CONNECT_E_NOCONNECTION;
	}
	for (ULONG i = 0; i < count; i++)
	{
		(*errors)[i] = HandleItem(group, handles[i]) == NULL ? OPC_E_INVALIDHANDLE
			: values != NULL ? ReadVariant(values + (size_t)VARIANT_STRIDE * i, &request->values[request->count]) : S_OK;
		if ((*errors)[i] != S_OK)
		{
			result = S_FALSE;
			continue;
		}
		request->serverHandles[request->count++] = handles[i];
	}
	request->kind = kind;
	request->transactionId = transactionId;
	if (request->count == 0)
	{
		pthread_mutex_unlock(&g_lock);
		FreeRequest(request);
		*cancelId = 0;
		return result;
	}
	Enqueue(group, request, cancelId);
	pthread_mutex_unlock(&g_lock);
	return result;
}

static HRESULT AsyncRead(void *self, ULONG count, const int32_t *handles, ULONG transactionId, ULONG *cancelId, HRESULT **errors)
{
	return NewRequest(OBJECT_OF(Group, self, asyncVtbl), 0, transactionId, count, handles, NULL, cancelId, errors);
}

static HRESULT AsyncWrite(void *self, ULONG count, const int32_t *handles, const char *values, ULONG transactionId, ULONG *cancelId, HRESULT **errors)
{
	return NewRequest(OBJECT_OF(Group, self, asyncVtbl), 1, transactionId, count, handles, values, cancelId, errors);
}

/* All active items of an active group, through OnDataChange with the transaction id. */
static HRESULT AsyncRefresh2(void *self, int32_t source, ULONG transactionId, ULONG *cancelId)
{
	Group *group = OBJECT_OF(Group, self, asyncVtbl);
	Request *request = calloc(1, sizeof(Request));
	int anyActive = 0;
	if (request == NULL)
	{
		return E_OUTOFMEMORY;
	}
	LOCK_ALIVE(group->server)
	for (int i = 0; i < group->itemCount; i++)
	{
		anyActive |= !group->items[i].removed && group->items[i].active;
	}
	if (group->sink == NULL || !group->active || !anyActive)
	{
		HRESULT failure = group->sink == NULL ? CONNECT_E_NOCONNECTION : E_FAIL;
		pthread_mutex_unlock(&g_lock);
		free(request);
		return failure;
	}
	request->kind = 2;
	request->transactionId = transactionId;
	Enqueue(group, request, cancelId);
	pthread_mutex_unlock(&g_lock);
	return S_OK;
}

/* A request still queued is dropped and OnCancelComplete follows; a delivered one gives E_FAIL. */
static HRESULT AsyncCancel2(void *self, ULONG cancelId)
{
	Group *group = OBJECT_OF(Group, self, asyncVtbl);
	Request *previous = NULL;
	LOCK_ALIVE(group->server)
	for (Request *request = group->first; request != NULL; previous = request, request = request->next)
	{
		if (request->kind != 3 && request->cancelId == cancelId)
		{
			if (previous != NULL)
			{
				previous->next = request->next;
			}
			else
			{
				group->first = request->next;
			}
			if (group->last == request)
			{
				group->last = previous;
			}
			ULONG transactionId = request->transactionId, ignored;
			FreeRequest(request);
			request = calloc(1, sizeof(Request));
			if (request != NULL)
			{
				request->kind = 3;
				request->transactionId = transactionId;
				Enqueue(group, request, &ignored);
			}
			pthread_mutex_unlock(&g_lock);
			return S_OK;
		}
	}
	pthread_mutex_unlock(&g_lock);
	return E_FAIL;
}

static HRESULT AsyncSetEnable(void *self, int32_t enable)
{
	Group *group = OBJECT_OF(Group, self, asyncVtbl);
	LOCK_ALIVE(group->server)
	HRESULT result = group->sink != NULL ? S_OK : CONNECT_E_NOCONNECTION;
	if (result == S_OK)
	{
		group->enabled = enable != 0;
		WakeWorker();
	}
	pthread_mutex_unlock(&g_lock);
	return result;
}

static HRESULT AsyncGetEnable(void *self, int32_t *enable)
{
	Group *group = OBJECT_OF(Group, self, asyncVtbl);
	LOCK_ALIVE(group->server)
	HRESULT result = group->sink != NULL ? S_OK : CONNECT_E_NOCONNECTION;
	*enable = group->enabled;
	pthread_mutex_unlock(&g_lock);
	return result;
}

const void *GroupAsyncMethods[] =
{
	AsyncQueryInterface, AsyncAddRef, AsyncRelease,
	AsyncRead, AsyncWrite, AsyncRefresh2, AsyncCancel2, AsyncSetEnable, AsyncGetEnable
};

/* ---- connection point for IOPCDataCallback (one sink a group) ---- */

static HRESULT ContainerFindConnectionPoint(void *self, const GUID *iid, void **point)
{
	Group *group = OBJECT_OF(Group, self, containerVtbl);
	if (point == NULL)
	{
		return E_POINTER;
	}
	if (!SameGuid(iid, &IID_IOPCDataCallback))
	{
		*point = NULL;
		return CONNECT_E_NOCONNECTION + 2;
	}
	*point = &group->pointVtbl;
	GroupAddRef(group);
	return S_OK;
}

const void *GroupContainerMethods[] =
{
	ContainerQueryInterface, ContainerAddRef, ContainerRelease, NotImplemented, ContainerFindConnectionPoint
};

static HRESULT PointQueryInterface(void *self, const GUID *iid, void **object)
{
	if (!SameGuid(iid, &IID_IUnknown) && !SameGuid(iid, &IID_IConnectionPoint))
	{
		*object = NULL;
		return E_NOINTERFACE;
	}
	*object = self;
	GroupAddRef(OBJECT_OF(Group, self, pointVtbl));
	return S_OK;
}

static ULONG PointAddRef(void *self)
{
	return GroupAddRef(OBJECT_OF(Group, self, pointVtbl));
}

static ULONG PointRelease(void *self)
{
	return GroupRelease(OBJECT_OF(Group, self, pointVtbl));
}

static HRESULT PointAdvise(void *self, Unknown *sink, ULONG *cookie)
{
	Group *group = OBJECT_OF(Group, self, pointVtbl);
	Callback *callback = NULL;
	if (sink == NULL || cookie == NULL)
	{
		return E_POINTER;
	}
	if (sink->vtbl->QueryInterface(sink, &IID_IOPCDataCallback, (void **)&callback) < 0)
	{
		return CONNECT_E_CANNOTCONNECT;
	}
	pthread_mutex_lock(&g_lock);
	if (group->sink != NULL)
	{
		pthread_mutex_unlock(&g_lock);
		callback->vtbl->Release(callback);
		return CONNECT_E_ADVISELIMIT;
	}
	group->sink = callback;
	StartWorker(group);
	pthread_mutex_unlock(&g_lock);
	*cookie = 1;
	return S_OK;
}

/* Works also after the server stopped, so that the worker ends. */
static HRESULT PointUnadvise(void *self, ULONG cookie)
{
	Group *group = OBJECT_OF(Group, self, pointVtbl);
	pthread_mutex_lock(&g_lock);
	Callback *sink = cookie == 1 ? group->sink : NULL;
	if (sink != NULL)
	{
		group->sink = NULL;
		WakeWorker();
	}
	pthread_mutex_unlock(&g_lock);
	if (sink == NULL)
	{
		return CONNECT_E_NOCONNECTION;
	}
	sink->vtbl->Release(sink);
	return S_OK;
}

const void *GroupPointMethods[] =
{
	PointQueryInterface, PointAddRef, PointRelease, NotImplemented, NotImplemented, PointAdvise, PointUnadvise, NotImplemented
};

/* Called by CoCreateInstance for a CLSID listed under a DA category; vendor is its user type. */
HRESULT OPCDACreateServer(const char *vendor, void *outer, const GUID *iid, void **object)
{
	if (outer != NULL)
	{
		return CLASS_E_NOAGGREGATION;
	}
	pthread_mutex_lock(&g_lock);
	if (!Alive(g_store.generation) && !StartStore())
	{
		g_store.up = 0;
		pthread_mutex_unlock(&g_lock);
		return CO_E_SERVER_EXEC_FAILURE;
	}
	Server *server = calloc(1, sizeof(Server));
	if (server == NULL || (server->position = CopyString("", 0)) == NULL)
	{
		pthread_mutex_unlock(&g_lock);
		free(server);
		return E_OUTOFMEMORY;
	}
	server->serverVtbl = ServerMethods;
	server->browseVtbl = BrowseMethods;
	server->propertiesVtbl = PropertiesMethods;
	server->references = 1;
	server->generation = g_store.generation;
	server->vendor = CopyString(vendor, strlen(vendor));
	pthread_mutex_unlock(&g_lock);
	HRESULT result = ServerQueryInterface(server, iid, object);
	ServerRelease(server);
	return result;
}
