/*
 * Stand-in for an OPC Historical Data Access 1.x server object, created by the CoCreateInstance of
 * ole32.c for every CLSID that the OPCENUM_SERVERS list names under the HDA 1.0 category.
 * Interfaces: IOPCHDA_Server, IOPCHDA_SyncRead, IOPCHDA_AsyncRead, IConnectionPointContainer (one
 * IConnectionPoint for IOPCHDA_DataCallback), IOPCHDA_Browser and IEnumString; only the members the
 * client calls do work, the others answer E_NOTIMPL.
 *
 * The history comes from the text file named by OPCHDA_HISTORY, read when the server is created.
 * One point a line, fields separated by tabs:
 *     item id<TAB>UTC time (YYYY-MM-DDTHH:MM:SS[.fff][Z])<TAB>value<TAB>OPC DA quality
 * A value that reads whole as a number is a VT_R8, any other a VT_BSTR; a line with the item id
 * alone declares an item without history. Dots in item ids make the browse tree. Without the file
 * the server reports itself down and holds no items.
 *
 * Buffers handed out are laid out as the client reads them (packed records, 16-byte VARIANT
 * stride) and allocated with malloc, which is what Mono's FreeCoTaskMem releases. Asynchronous
 * results are delivered by one worker thread per server, in the order of the requests.
 */
#include <pthread.h>
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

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
#define OPC_E_INVALIDHANDLE ((HRESULT)0xC0040001)
#define OPC_E_UNKNOWNITEMID ((HRESULT)0xC0040007)
#define OPC_S_NODATA ((HRESULT)0x40041002)
#define OPC_E_UNKNOWNATTRID ((HRESULT)0xC0041008)

#define OPCHDA_UP 1
#define OPCHDA_DOWN 2
#define OPCHDA_RAW 0x00040000
#define OPCHDA_DATA_TYPE 1
#define VT_I2 2
#define VT_R8 5
#define VT_BSTR 8

#define ITEM_RECORD_SIZE (12 + 3 * (int)sizeof(void *))
#define ATTRIBUTE_RECORD_SIZE (12 + 2 * (int)sizeof(void *))
#define VARIANT_STRIDE 16
/* Mono reads a whole 24-byte VARIANT at each 16-byte step: room for the last one. */
#define VARIANT_TAIL 8
#define FILETIME_UNIX_EPOCH 116444736000000000LL

int SameGuid(const GUID *left, const GUID *right)
{
	return memcmp(left, right, sizeof(GUID)) == 0;
}

static const GUID IID_IUnknown = { 0x00000000, 0x0000, 0x0000, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };
static const GUID IID_IEnumString = { 0x00000101, 0x0000, 0x0000, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };
static const GUID IID_IConnectionPointContainer = { 0xB196B284, 0xBAB4, 0x101A, { 0xB6, 0x9C, 0x00, 0xAA, 0x00, 0x34, 0x1D, 0x07 } };
static const GUID IID_IConnectionPoint = { 0xB196B286, 0xBAB4, 0x101A, { 0xB6, 0x9C, 0x00, 0xAA, 0x00, 0x34, 0x1D, 0x07 } };
static const GUID IID_IOPCHDA_Server = { 0x1F1217B0, 0xDEE0, 0x11D2, { 0xA5, 0xE5, 0x00, 0x00, 0x86, 0x33, 0x93, 0x99 } };
static const GUID IID_IOPCHDA_Browser = { 0x1F1217B1, 0xDEE0, 0x11D2, { 0xA5, 0xE5, 0x00, 0x00, 0x86, 0x33, 0x93, 0x99 } };
static const GUID IID_IOPCHDA_SyncRead = { 0x1F1217B2, 0xDEE0, 0x11D2, { 0xA5, 0xE5, 0x00, 0x00, 0x86, 0x33, 0x93, 0x99 } };
static const GUID IID_IOPCHDA_AsyncRead = { 0x1F1217B5, 0xDEE0, 0x11D2, { 0xA5, 0xE5, 0x00, 0x00, 0x86, 0x33, 0x93, 0x99 } };
static const GUID IID_IOPCHDA_DataCallback = { 0x1F1217B9, 0xDEE0, 0x11D2, { 0xA5, 0xE5, 0x00, 0x00, 0x86, 0x33, 0x93, 0x99 } };

/* ---- text helpers ---- */

char *ToUtf8(const WCHAR *text)
{
	size_t length = 0;
	while (text != NULL && text[length] != 0)
	{
		length++;
	}
	char *result = malloc(length * 3 + 1);
	char *out = result;
	if (result == NULL)
	{
		return NULL;
	}
	for (size_t i = 0; i < length; i++)
	{
		unsigned c = text[i];
		if (c < 0x80)
		{
			*out++ = (char)c;
		}
		else if (c < 0x800)
		{
			*out++ = (char)(0xC0 | (c >> 6));
			*out++ = (char)(0x80 | (c & 0x3F));
		}
		else
		{
			*out++ = (char)(0xE0 | (c >> 12));
			*out++ = (char)(0x80 | ((c >> 6) & 0x3F));
			*out++ = (char)(0x80 | (c & 0x3F));
		}
	}
	*out = '\0';
	return result;
}

/* UTF-8 to UTF-16; with a prefix, the result is a BSTR (byte count before the characters). */
WCHAR *ToWideText(const char *text, int bstr)
{
	size_t length = strlen(text), count = 0;
	char *block = malloc((length + 1) * sizeof(WCHAR) + (bstr ? 4 : 0));
	if (block == NULL)
	{
		return NULL;
	}
	WCHAR *wide = (WCHAR *)(block + (bstr ? 4 : 0));
	for (size_t i = 0; i < length; )
	{
		unsigned char c = (unsigned char)text[i];
		unsigned value;
		if (c < 0x80) { value = c; i += 1; }
		else if ((c & 0xE0) == 0xC0 && i + 1 < length) { value = ((c & 0x1F) << 6) | (text[i + 1] & 0x3F); i += 2; }
		else if (i + 2 < length) { value = ((c & 0x0F) << 12) | ((text[i + 1] & 0x3F) << 6) | (text[i + 2] & 0x3F); i += 3; }
		else { value = '?'; i += 1; }
		wide[count++] = (WCHAR)value;
	}
	wide[count] = 0;
	if (bstr)
	{
		uint32_t bytes = (uint32_t)(count * sizeof(WCHAR));
		memcpy(block, &bytes, 4);
	}
	return wide;
}

char *CopyString(const char *text, size_t length)
{
	char *copy = malloc(length + 1);
	if (copy != NULL)
	{
		memcpy(copy, text, length);
		copy[length] = '\0';
	}
	return copy;
}

/* ---- history store ---- */

typedef struct
{
	int64_t time;
	int32_t quality;
	int isText;
	double number;
	char *text;
} Point;

typedef struct
{
	char *id;
	int count;
	Point *points;
} Item;

typedef struct
{
	int up;
	int count;
	Item *items;
} Store;

/* "YYYY-MM-DDTHH:MM:SS[.fff][Z]", UTC, to FILETIME. */
static int ParseTime(const char *text, int64_t *fileTime)
{
	struct tm parts;
	int fractionLength = 0;
	unsigned fraction = 0;
	memset(&parts, 0, sizeof parts);
	if (sscanf(text, "%4d-%2d-%2d%*[T ]%2d:%2d:%2d", &parts.tm_year, &parts.tm_mon, &parts.tm_mday,
		&parts.tm_hour, &parts.tm_min, &parts.tm_sec) != 6)
	{
		return 0;
	}
	const char *dot = strchr(text, '.');
	if (dot != NULL)
	{
		const char *digit = dot + 1;
		while (*digit >= '0' && *digit <= '9' && fractionLength < 7)
		{
			fraction = fraction * 10 + (unsigned)(*digit++ - '0');
			fractionLength++;
		}
		while (fractionLength < 7 && fractionLength > 0)
		{
			fraction *= 10;
			fractionLength++;
		}
	}
	parts.tm_year -= 1900;
	parts.tm_mon -= 1;
	*fileTime = (int64_t)timegm(&parts) * 10000000LL + FILETIME_UNIX_EPOCH + fraction;
	return 1;
}

int64_t Now(void)
{
	struct timespec now;
	clock_gettime(CLOCK_REALTIME, &now);
	return (int64_t)now.tv_sec * 10000000LL + now.tv_nsec / 100 + FILETIME_UNIX_EPOCH;
}

static Item *FindItem(Store *store, const char *id)
{
	for (int i = 0; i < store->count; i++)
	{
		if (strcmp(store->items[i].id, id) == 0)
		{
			return &store->items[i];
		}
	}
	return NULL;
}

static int ComparePoints(const void *left, const void *right)
{
	int64_t a = ((const Point *)left)->time, b = ((const Point *)right)->time;
	return a < b ? -1 : a > b;
}

static void LoadStore(Store *store)
{
	const char *path = getenv("OPCHDA_HISTORY");
	FILE *file = path != NULL ? fopen(path, "r") : NULL;
	char line[2048];
	memset(store, 0, sizeof *store);
	if (file == NULL)
	{
		return;
	}
	store->up = 1;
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
		Item *item = FindItem(store, fields[0]);
		if (item == NULL)
		{
			Item *grown = realloc(store->items, sizeof(Item) * (store->count + 1));
			if (grown == NULL)
			{
				break;
			}
			store->items = grown;
			item = &store->items[store->count++];
			memset(item, 0, sizeof *item);
			item->id = CopyString(fields[0], strlen(fields[0]));
		}
		Point point;
		memset(&point, 0, sizeof point);
		if (fields[1] == NULL || !ParseTime(fields[1], &point.time))
		{
			continue;
		}
		const char *value = fields[2] != NULL ? fields[2] : "";
		char *end = NULL;
		point.number = strtod(value, &end);
		point.isText = *value == '\0' || *end != '\0';
		point.text = point.isText ? CopyString(value, strlen(value)) : NULL;
		point.quality = fields[3] != NULL ? (int32_t)strtol(fields[3], NULL, 0) : 192;
		Point *points = realloc(item->points, sizeof(Point) * (item->count + 1));
		if (points == NULL)
		{
			break;
		}
		item->points = points;
		item->points[item->count++] = point;
	}
	fclose(file);
	for (int i = 0; i < store->count; i++)
	{
		qsort(store->items[i].points, store->items[i].count, sizeof(Point), ComparePoints);
	}
}

static void FreeStore(Store *store)
{
	for (int i = 0; i < store->count; i++)
	{
		for (int p = 0; p < store->items[i].count; p++)
		{
			free(store->items[i].points[p].text);
		}
		free(store->items[i].points);
		free(store->items[i].id);
	}
	free(store->items);
}

/* ---- OPCHDA_TIME as the client writes it: BOOL, LPWSTR, FILETIME, packed ---- */

/* Text times: NOW, optionally followed by offsets such as -1H or +30M (units S, M, H, D, W). */
static int ParseRelativeTime(const char *text, int64_t *fileTime)
{
	while (*text == ' ')
	{
		text++;
	}
	if (strncmp(text, "NOW", 3) != 0)
	{
		return 0;
	}
	int64_t result = Now();
	text += 3;
	while (*text != '\0')
	{
		char sign = *text++;
		char *end;
		long amount;
		int64_t unit;
		if (sign != '+' && sign != '-')
		{
			return 0;
		}
		amount = strtol(text, &end, 10);
		if (end == text)
		{
			return 0;
		}
		switch (*end)
		{
			case 'S': unit = 1; break;
			case 'M': unit = 60; break;
			case 'H': unit = 3600; break;
			case 'D': unit = 86400; break;
			case 'W': unit = 604800; break;
			default: return 0;
		}
		result += (sign == '-' ? -1 : 1) * (int64_t)amount * unit * 10000000LL;
		text = end + 1;
	}
	*fileTime = result;
	return 1;
}

static int ReadHdaTime(const void *pointer, int64_t *fileTime)
{
	const char *bytes = pointer;
	int32_t isString;
	if (pointer == NULL)
	{
		return 0;
	}
	memcpy(&isString, bytes, 4);
	if (isString == 0)
	{
		memcpy(fileTime, bytes + 4 + sizeof(void *), 8);
		return 1;
	}
	WCHAR *wide;
	memcpy(&wide, bytes + 4, sizeof wide);
	char *text = ToUtf8(wide);
	int parsed = text != NULL && ParseRelativeTime(text, fileTime);
	free(text);
	return parsed;
}

/* ---- results ---- */

/* Picks the points of [start, end) (backwards over (end, start] when start is later), with the
   bounding values around the range when asked; at most maxValues when that is not 0. */
static int SelectPoints(const Item *item, int64_t start, int64_t end, int maxValues, int bounds, int *indexes)
{
	int count = 0;
	int forward = start <= end;
	int low = -1, high = -1;
	for (int p = 0; p < item->count; p++)
	{
		int64_t t = item->points[p].time;
		if (forward ? (t >= start && t < end) : (t > end && t <= start))
		{
			if (low < 0)
			{
				low = p;
			}
			high = p;
		}
	}
	if (bounds)
	{
		int64_t first = forward ? start : end, last = forward ? end : start;
		int before = -1, after = -1;
		for (int p = 0; p < item->count; p++)
		{
			if (item->points[p].time <= first)
			{
				before = p;
			}
			if (after < 0 && item->points[p].time >= last)
			{
				after = p;
			}
		}
		if (before >= 0 && (low < 0 || before < low))
		{
			low = before;
		}
		if (after >= 0 && after > high)
		{
			high = after;
		}
		if (low < 0 && high >= 0)
		{
			low = high;
		}
		if (high < 0 && low >= 0)
		{
			high = low;
		}
	}
	for (int p = low; low >= 0 && p <= high; p++)
	{
		if (maxValues > 0 && count == maxValues)
		{
			break;
		}
		indexes[count++] = forward ? p : high - (p - low);
	}
	return count;
}

static void WriteVariant(char *at, const Point *point)
{
	uint16_t vt = point->isText ? VT_BSTR : VT_R8;
	memset(at, 0, VARIANT_STRIDE);
	memcpy(at, &vt, 2);
	if (point->isText)
	{
		WCHAR *bstr = ToWideText(point->text, 1);
		memcpy(at + 8, &bstr, sizeof bstr);
	}
	else
	{
		memcpy(at + 8, &point->number, 8);
	}
}

/* One OPCHDA_ITEM record; times, qualities and values are malloc'ed arrays. */
static HRESULT FillItemRecord(char *record, int32_t clientHandle, const Item *item, int64_t start, int64_t end, int maxValues, int bounds)
{
	int *indexes = malloc(sizeof(int) * (item->count + 1));
	int count = indexes != NULL ? SelectPoints(item, start, end, maxValues, bounds, indexes) : 0;
	int32_t aggregate = 0, count32 = count;
	int64_t *times = NULL;
	int32_t *qualities = NULL;
	char *values = NULL;
	if (count > 0)
	{
		times = malloc(sizeof(int64_t) * count);
		qualities = malloc(sizeof(int32_t) * count);
		values = calloc(1, (size_t)VARIANT_STRIDE * count + VARIANT_TAIL);
		for (int i = 0; times != NULL && qualities != NULL && values != NULL && i < count; i++)
		{
			const Point *point = &item->points[indexes[i]];
			times[i] = point->time;
			qualities[i] = OPCHDA_RAW | (point->quality & 0xFFFF);
			WriteVariant(values + (size_t)VARIANT_STRIDE * i, point);
		}
	}
	free(indexes);
	memcpy(record, &clientHandle, 4);
	memcpy(record + 4, &aggregate, 4);
	memcpy(record + 8, &count32, 4);
	memcpy(record + 12, &times, sizeof(void *));
	memcpy(record + 12 + sizeof(void *), &qualities, sizeof(void *));
	memcpy(record + 12 + 2 * sizeof(void *), &values, sizeof(void *));
	return count > 0 ? S_OK : OPC_S_NODATA;
}

/* Frees what the record points at (used after a callback, where the server keeps ownership). */
static void FreeItemRecord(char *record)
{
	int32_t count;
	void *times, *qualities;
	char *values;
	memcpy(&count, record + 8, 4);
	memcpy(&times, record + 12, sizeof(void *));
	memcpy(&qualities, record + 12 + sizeof(void *), sizeof(void *));
	memcpy(&values, record + 12 + 2 * sizeof(void *), sizeof(void *));
	for (int i = 0; values != NULL && i < count; i++)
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
	free(times);
	free(qualities);
	free(values);
}

/* One OPCHDA_ATTRIBUTE record: the attribute's value at the start of the range. */
static HRESULT FillAttributeRecord(char *record, int32_t clientHandle, const Item *item, int32_t attributeId, int64_t start)
{
	int32_t count = 0;
	int64_t *times = NULL;
	char *values = NULL;
	HRESULT result = OPC_E_UNKNOWNATTRID;
	if (attributeId == OPCHDA_DATA_TYPE)
	{
		int16_t type = item->count > 0 && item->points[0].isText ? VT_BSTR : VT_R8;
		uint16_t vt = VT_I2;
		count = 1;
		times = malloc(sizeof(int64_t));
		values = calloc(1, VARIANT_STRIDE + VARIANT_TAIL);
		if (times == NULL || values == NULL)
		{
			free(times);
			free(values);
			return E_OUTOFMEMORY;
		}
		times[0] = start;
		memcpy(values, &vt, 2);
		memcpy(values + 8, &type, 2);
		result = S_OK;
	}
	memcpy(record, &clientHandle, 4);
	memcpy(record + 4, &count, 4);
	memcpy(record + 8, &attributeId, 4);
	memcpy(record + 12, &times, sizeof(void *));
	memcpy(record + 12 + sizeof(void *), &values, sizeof(void *));
	return result;
}

static void FreeAttributeRecord(char *record)
{
	void *times, *values;
	memcpy(&times, record + 12, sizeof(void *));
	memcpy(&values, record + 12 + sizeof(void *), sizeof(void *));
	free(times);
	free(values);
}

/* ---- the server object ---- */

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

typedef struct Callback Callback;
typedef struct
{
	HRESULT (*QueryInterface)(Callback *self, const GUID *iid, void **object);
	ULONG (*AddRef)(Callback *self);
	ULONG (*Release)(Callback *self);
	HRESULT (*OnDataChange)(Callback *self, ULONG transactionId, HRESULT status, ULONG count, void *values, HRESULT *errors);
	HRESULT (*OnReadComplete)(Callback *self, ULONG transactionId, HRESULT status, ULONG count, void *values, HRESULT *errors);
	HRESULT (*OnReadModifiedComplete)(Callback *self, ULONG transactionId, HRESULT status, ULONG count, void *values, HRESULT *errors);
	HRESULT (*OnReadAttributeComplete)(Callback *self, ULONG transactionId, HRESULT status, int32_t clientHandle, ULONG count, void *values, HRESULT *errors);
	HRESULT (*OnReadAnnotations)(void);
	HRESULT (*OnInsertAnnotations)(void);
	HRESULT (*OnPlayback)(void);
	HRESULT (*OnUpdateComplete)(void);
	HRESULT (*OnCancelComplete)(Callback *self, ULONG cancelId);
} CallbackVtbl;
struct Callback
{
	const CallbackVtbl *vtbl;
};

typedef struct
{
	int item;
	int32_t clientHandle;
	int released;
} Handle;

typedef struct Request Request;
struct Request
{
	Request *next;
	int kind; /* 0 raw read, 1 attribute read, 2 cancel complete */
	ULONG transactionId;
	ULONG cancelId;
	int64_t start, end;
	int maxValues, bounds;
	int count;
	int32_t *serverHandles;
	int32_t *attributeIds;
};

typedef struct Server Server;

typedef struct { const void *vtbl; Server *server; } Face;

struct Server
{
	const void *serverVtbl;       /* IOPCHDA_Server (and IUnknown) */
	const void *syncVtbl;         /* IOPCHDA_SyncRead */
	const void *asyncVtbl;        /* IOPCHDA_AsyncRead */
	const void *containerVtbl;    /* IConnectionPointContainer */
	const void *pointVtbl;        /* IConnectionPoint */
	volatile ULONG references;
	Store store;
	int64_t startTime;
	char *vendor;
	pthread_mutex_t lock;
	Handle *handles;
	int handleCount;
	Callback *sink;
	ULONG nextCancelId;
	Request *first, *last;
	int workerRunning;
};

#define SERVER_OF(self, member) ((Server *)((char *)(self) - offsetof(Server, member)))

static ULONG ServerAddRef(Server *server)
{
	return __sync_add_and_fetch(&server->references, 1);
}

static void FreeQueue(Server *server);

static ULONG ServerRelease(Server *server)
{
	ULONG references = __sync_sub_and_fetch(&server->references, 1);
	if (references == 0)
	{
		FreeQueue(server);
		if (server->sink != NULL)
		{
			server->sink->vtbl->Release(server->sink);
		}
		FreeStore(&server->store);
		free(server->handles);
		free(server->vendor);
		pthread_mutex_destroy(&server->lock);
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
	if (SameGuid(iid, &IID_IUnknown) || SameGuid(iid, &IID_IOPCHDA_Server))
	{
		*object = &server->serverVtbl;
	}
	else if (SameGuid(iid, &IID_IOPCHDA_SyncRead))
	{
		*object = &server->syncVtbl;
	}
	else if (SameGuid(iid, &IID_IOPCHDA_AsyncRead))
	{
		*object = &server->asyncVtbl;
	}
	else if (SameGuid(iid, &IID_IConnectionPointContainer))
	{
		*object = &server->containerVtbl;
	}
	else
	{
		*object = NULL;
		return E_NOINTERFACE;
	}
	ServerAddRef(server);
	return S_OK;
}

/* Item of a live handle, or NULL. Called under the lock. */
static Item *HandleItem(Server *server, int32_t handle, int32_t *clientHandle)
{
	if (handle < 1 || handle > server->handleCount || server->handles[handle - 1].released)
	{
		return NULL;
	}
	*clientHandle = server->handles[handle - 1].clientHandle;
	return &server->store.items[server->handles[handle - 1].item];
}

static HRESULT *NewErrors(int count)
{
	return calloc(count > 0 ? count : 1, sizeof(HRESULT));
}

/* IOPCHDA_Server */

#define DEFINE_UNKNOWN(prefix, member) \
	static HRESULT prefix##QueryInterface(void *self, const GUID *iid, void **object) { return ServerQueryInterface(SERVER_OF(self, member), iid, object); } \
	static ULONG prefix##AddRef(void *self) { return ServerAddRef(SERVER_OF(self, member)); } \
	static ULONG prefix##Release(void *self) { return ServerRelease(SERVER_OF(self, member)); }

DEFINE_UNKNOWN(Hda, serverVtbl)
DEFINE_UNKNOWN(Sync, syncVtbl)
DEFINE_UNKNOWN(Async, asyncVtbl)
DEFINE_UNKNOWN(Container, containerVtbl)

static HRESULT NotImplemented(void)
{
	return E_NOTIMPL;
}

static HRESULT HdaGetHistorianStatus(void *self, int32_t *status, int64_t **currentTime, int64_t **startTime,
	int16_t *major, int16_t *minor, int16_t *build, ULONG *maxReturnValues, WCHAR **statusText, WCHAR **vendorInfo)
{
	Server *server = SERVER_OF(self, serverVtbl);
	char text[64];
	*status = server->store.up ? OPCHDA_UP : OPCHDA_DOWN;
	*currentTime = malloc(sizeof(int64_t));
	*startTime = malloc(sizeof(int64_t));
	if (*currentTime == NULL || *startTime == NULL)
	{
		return E_OUTOFMEMORY;
	}
	**currentTime = Now();
	**startTime = server->startTime;
	*major = 1;
	*minor = 20;
	*build = 0;
	*maxReturnValues = 0;
	if (server->store.up)
	{
		snprintf(text, sizeof text, "%d items", server->store.count);
	}
	else
	{
		snprintf(text, sizeof text, "No history (OPCHDA_HISTORY)");
	}
	*statusText = ToWideText(text, 0);
	*vendorInfo = ToWideText(server->vendor, 0);
	return S_OK;
}

static HRESULT HdaGetItemHandles(void *self, ULONG count, WCHAR **itemIds, int32_t *clientHandles, int32_t **serverHandles, HRESULT **errors)
{
	Server *server = SERVER_OF(self, serverVtbl);
	HRESULT result = S_OK;
	*serverHandles = calloc(count > 0 ? count : 1, sizeof(int32_t));
	*errors = NewErrors((int)count);
	if (*serverHandles == NULL || *errors == NULL)
	{
		return E_OUTOFMEMORY;
	}
	pthread_mutex_lock(&server->lock);
	for (ULONG i = 0; i < count; i++)
	{
		char *id = ToUtf8(itemIds[i]);
		Item *item = id != NULL ? FindItem(&server->store, id) : NULL;
		free(id);
		Handle *grown = item != NULL ? realloc(server->handles, sizeof(Handle) * (server->handleCount + 1)) : NULL;
		if (grown == NULL)
		{
			(*errors)[i] = OPC_E_UNKNOWNITEMID;
			result = S_FALSE;
			continue;
		}
		server->handles = grown;
		server->handles[server->handleCount].item = (int)(item - server->store.items);
		server->handles[server->handleCount].clientHandle = clientHandles[i];
		server->handles[server->handleCount].released = 0;
		(*serverHandles)[i] = ++server->handleCount;
	}
	pthread_mutex_unlock(&server->lock);
	return result;
}

static HRESULT HdaReleaseItemHandles(void *self, ULONG count, int32_t *serverHandles, HRESULT **errors)
{
	Server *server = SERVER_OF(self, serverVtbl);
	HRESULT result = S_OK;
	*errors = NewErrors((int)count);
	if (*errors == NULL)
	{
		return E_OUTOFMEMORY;
	}
	pthread_mutex_lock(&server->lock);
	for (ULONG i = 0; i < count; i++)
	{
		int32_t clientHandle;
		if (HandleItem(server, serverHandles[i], &clientHandle) == NULL)
		{
			(*errors)[i] = OPC_E_INVALIDHANDLE;
			result = S_FALSE;
			continue;
		}
		server->handles[serverHandles[i] - 1].released = 1;
	}
	pthread_mutex_unlock(&server->lock);
	return result;
}

static HRESULT HdaValidateItemIDs(void *self, ULONG count, WCHAR **itemIds, HRESULT **errors)
{
	Server *server = SERVER_OF(self, serverVtbl);
	HRESULT result = S_OK;
	*errors = NewErrors((int)count);
	if (*errors == NULL)
	{
		return E_OUTOFMEMORY;
	}
	for (ULONG i = 0; i < count; i++)
	{
		char *id = ToUtf8(itemIds[i]);
		if (id == NULL || FindItem(&server->store, id) == NULL)
		{
			(*errors)[i] = OPC_E_UNKNOWNITEMID;
			result = S_FALSE;
		}
		free(id);
	}
	return result;
}

static HRESULT CreateBrowser(Server *server, Unknown **browser);

/* Attribute filters are not kept: every item stays in the browse tree (OPC_W_NOFILTER would say
   so per filter; the client passes none). */
static HRESULT HdaCreateBrowse(void *self, ULONG count, int32_t *attributeIds, int32_t *operators, void *filters, Unknown **browser, HRESULT **errors)
{
	Server *server = SERVER_OF(self, serverVtbl);
	*errors = NewErrors((int)count);
	if (*errors == NULL)
	{
		return E_OUTOFMEMORY;
	}
	for (ULONG i = 0; i < count; i++)
	{
		(*errors)[i] = (HRESULT)0x80041007; /* OPC_W_NOFILTER */
	}
	return CreateBrowser(server, browser);
}

static const void *HdaServerMethods[] =
{
	HdaQueryInterface, HdaAddRef, HdaRelease,
	NotImplemented, NotImplemented, HdaGetHistorianStatus, HdaGetItemHandles, HdaReleaseItemHandles,
	HdaValidateItemIDs, HdaCreateBrowse
};

/* IOPCHDA_SyncRead */

static HRESULT ReadRawRecords(Server *server, int64_t start, int64_t end, int maxValues, int bounds, int count,
	const int32_t *serverHandles, char **records, HRESULT *errors)
{
	HRESULT result = S_OK;
	*records = calloc(count > 0 ? count : 1, ITEM_RECORD_SIZE);
	if (*records == NULL)
	{
		return E_OUTOFMEMORY;
	}
	pthread_mutex_lock(&server->lock);
	for (int i = 0; i < count; i++)
	{
		int32_t clientHandle = 0;
		Item *item = HandleItem(server, serverHandles[i], &clientHandle);
		char *record = *records + (size_t)ITEM_RECORD_SIZE * i;
		errors[i] = item != NULL ? FillItemRecord(record, clientHandle, item, start, end, maxValues, bounds) : OPC_E_INVALIDHANDLE;
		if (errors[i] != S_OK)
		{
			result = S_FALSE;
		}
	}
	pthread_mutex_unlock(&server->lock);
	return result;
}

static HRESULT SyncReadRaw(void *self, void *startTime, void *endTime, int32_t maxValues, int32_t bounds,
	int32_t count, int32_t *serverHandles, char **values, HRESULT **errors)
{
	Server *server = SERVER_OF(self, syncVtbl);
	int64_t start, end;
	*values = NULL;
	*errors = NULL;
	if (!ReadHdaTime(startTime, &start) || !ReadHdaTime(endTime, &end) || count < 0)
	{
		return E_INVALIDARG;
	}
	*errors = NewErrors(count);
	if (*errors == NULL)
	{
		return E_OUTOFMEMORY;
	}
	return ReadRawRecords(server, start, end, maxValues, bounds, count, serverHandles, values, *errors);
}

static HRESULT ReadAttributeRecords(Server *server, int64_t start, int32_t serverHandle, int count,
	const int32_t *attributeIds, char **records, HRESULT *errors, int32_t *clientHandle)
{
	HRESULT result = S_OK;
	pthread_mutex_lock(&server->lock);
	Item *item = HandleItem(server, serverHandle, clientHandle);
	if (item == NULL)
	{
		pthread_mutex_unlock(&server->lock);
		return OPC_E_INVALIDHANDLE;
	}
	*records = calloc(count > 0 ? count : 1, ATTRIBUTE_RECORD_SIZE);
	for (int i = 0; *records != NULL && i < count; i++)
	{
		errors[i] = FillAttributeRecord(*records + (size_t)ATTRIBUTE_RECORD_SIZE * i, *clientHandle, item, attributeIds[i], start);
		if (errors[i] != S_OK)
		{
			result = S_FALSE;
		}
	}
	pthread_mutex_unlock(&server->lock);
	return *records != NULL ? result : E_OUTOFMEMORY;
}

static HRESULT SyncReadAttribute(void *self, void *startTime, void *endTime, int32_t serverHandle, int32_t count,
	int32_t *attributeIds, char **values, HRESULT **errors)
{
	Server *server = SERVER_OF(self, syncVtbl);
	int64_t start, end;
	int32_t clientHandle;
	*values = NULL;
	*errors = NULL;
	if (!ReadHdaTime(startTime, &start) || !ReadHdaTime(endTime, &end) || count < 0)
	{
		return E_INVALIDARG;
	}
	*errors = NewErrors(count);
	if (*errors == NULL)
	{
		return E_OUTOFMEMORY;
	}
	HRESULT result = ReadAttributeRecords(server, start, serverHandle, count, attributeIds, values, *errors, &clientHandle);
	if (result < 0)
	{
		free(*errors);
		*errors = NULL;
	}
	return result;
}

static const void *SyncReadMethods[] =
{
	SyncQueryInterface, SyncAddRef, SyncRelease,
	SyncReadRaw, NotImplemented, NotImplemented, NotImplemented, SyncReadAttribute
};

/* ---- asynchronous reads: a queue served by one worker thread ---- */

static void DeliverRaw(Server *server, Callback *sink, Request *request)
{
	HRESULT *errors = NewErrors(request->count);
	char *records = NULL;
	if (errors == NULL)
	{
		return;
	}
	HRESULT status = ReadRawRecords(server, request->start, request->end, request->maxValues, request->bounds,
		request->count, request->serverHandles, &records, errors);
	if (records != NULL)
	{
		sink->vtbl->OnReadComplete(sink, request->transactionId, status, (ULONG)request->count, records, errors);
		for (int i = 0; i < request->count; i++)
		{
			FreeItemRecord(records + (size_t)ITEM_RECORD_SIZE * i);
		}
	}
	free(records);
	free(errors);
}

static void DeliverAttributes(Server *server, Callback *sink, Request *request)
{
	HRESULT *errors = NewErrors(request->count);
	char *records = NULL;
	int32_t clientHandle = 0;
	if (errors == NULL)
	{
		return;
	}
	HRESULT status = ReadAttributeRecords(server, request->start, request->serverHandles[0], request->count,
		request->attributeIds, &records, errors, &clientHandle);
	if (records != NULL)
	{
		sink->vtbl->OnReadAttributeComplete(sink, request->transactionId, status, clientHandle, (ULONG)request->count, records, errors);
		for (int i = 0; i < request->count; i++)
		{
			FreeAttributeRecord(records + (size_t)ATTRIBUTE_RECORD_SIZE * i);
		}
	}
	free(records);
	free(errors);
}

static void FreeRequest(Request *request)
{
	free(request->serverHandles);
	free(request->attributeIds);
	free(request);
}

/* The worker holds a reference to the server while it runs and ends when the queue is empty, so
   no thread outlives the requests (a thread that has called into Mono stays attached to it). */
static void *Worker(void *argument)
{
	Server *server = argument;
	pthread_mutex_lock(&server->lock);
	while (server->first != NULL)
	{
		Request *request = server->first;
		server->first = request->next;
		if (server->first == NULL)
		{
			server->last = NULL;
		}
		Callback *sink = server->sink;
		if (sink != NULL)
		{
			sink->vtbl->AddRef(sink);
		}
		pthread_mutex_unlock(&server->lock);
		if (sink != NULL)
		{
			if (request->kind == 0)
			{
				DeliverRaw(server, sink, request);
			}
			else if (request->kind == 1)
			{
				DeliverAttributes(server, sink, request);
			}
			else
			{
				sink->vtbl->OnCancelComplete(sink, request->cancelId);
			}
			sink->vtbl->Release(sink);
		}
		FreeRequest(request);
		pthread_mutex_lock(&server->lock);
	}
	server->workerRunning = 0;
	pthread_mutex_unlock(&server->lock);
	ServerRelease(server);
	return NULL;
}

static void FreeQueue(Server *server)
{
	while (server->first != NULL)
	{
		Request *next = server->first->next;
		FreeRequest(server->first);
		server->first = next;
	}
}

/* Queues a request (under the lock); a worker starts when none runs. */
static void Enqueue(Server *server, Request *request)
{
	request->next = NULL;
	if (server->last != NULL)
	{
		server->last->next = request;
	}
	else
	{
		server->first = request;
	}
	server->last = request;
	if (!server->workerRunning)
	{
		pthread_t worker;
		pthread_attr_t attributes;
		pthread_attr_init(&attributes);
		pthread_attr_setdetachstate(&attributes, PTHREAD_CREATE_DETACHED);
		ServerAddRef(server);
		server->workerRunning = pthread_create(&worker, &attributes, Worker, server) == 0;
		pthread_attr_destroy(&attributes);
		if (!server->workerRunning)
		{
			__sync_sub_and_fetch(&server->references, 1);
		}
	}
}

static HRESULT AsyncReadRaw(void *self, ULONG transactionId, void *startTime, void *endTime, ULONG maxValues, int32_t bounds,
	ULONG count, int32_t *serverHandles, ULONG *cancelId, HRESULT **errors)
{
	Server *server = SERVER_OF(self, asyncVtbl);
	HRESULT result = S_OK;
	int64_t start, end;
	*errors = NULL;
	if (!ReadHdaTime(startTime, &start) || !ReadHdaTime(endTime, &end))
	{
		return E_INVALIDARG;
	}
	Request *request = calloc(1, sizeof(Request));
	*errors = NewErrors((int)count);
	if (request == NULL || *errors == NULL || (request->serverHandles = calloc(count > 0 ? count : 1, sizeof(int32_t))) == NULL)
	{
		free(request);
		return E_OUTOFMEMORY;
	}
	pthread_mutex_lock(&server->lock);
	if (server->sink == NULL)
	{
		pthread_mutex_unlock(&server->lock);
		FreeRequest(request);
		return CONNECT_E_NOCONNECTION;
	}
	for (ULONG i = 0; i < count; i++)
	{
		int32_t clientHandle;
		if (HandleItem(server, serverHandles[i], &clientHandle) == NULL)
		{
			(*errors)[i] = OPC_E_INVALIDHANDLE;
			result = S_FALSE;
			continue;
		}
		request->serverHandles[request->count++] = serverHandles[i];
	}
	request->kind = 0;
	request->transactionId = transactionId;
	request->cancelId = *cancelId = ++server->nextCancelId;
	request->start = start;
	request->end = end;
	request->maxValues = (int)maxValues;
	request->bounds = bounds;
	Enqueue(server, request);
	pthread_mutex_unlock(&server->lock);
	return result;
}

static HRESULT AsyncReadAttribute(void *self, ULONG transactionId, void *startTime, void *endTime, int32_t serverHandle,
	ULONG count, int32_t *attributeIds, ULONG *cancelId, HRESULT **errors)
{
	Server *server = SERVER_OF(self, asyncVtbl);
	int64_t start, end;
	int32_t clientHandle;
	*errors = NULL;
	if (!ReadHdaTime(startTime, &start) || !ReadHdaTime(endTime, &end))
	{
		return E_INVALIDARG;
	}
	Request *request = calloc(1, sizeof(Request));
	if (request == NULL || (request->serverHandles = malloc(sizeof(int32_t))) == NULL
		|| (request->attributeIds = malloc(sizeof(int32_t) * (count > 0 ? count : 1))) == NULL
		|| (*errors = NewErrors((int)count)) == NULL)
	{
		if (request != NULL)
		{
			FreeRequest(request);
		}
		return E_OUTOFMEMORY;
	}
	pthread_mutex_lock(&server->lock);
	if (server->sink == NULL || HandleItem(server, serverHandle, &clientHandle) == NULL)
	{
		HRESULT failure = server->sink == NULL ? CONNECT_E_NOCONNECTION : OPC_E_INVALIDHANDLE;
		pthread_mutex_unlock(&server->lock);
		FreeRequest(request);
		free(*errors);
		*errors = NULL;
		return failure;
	}
	request->kind = 1;
	request->transactionId = transactionId;
	request->cancelId = *cancelId = ++server->nextCancelId;
	request->start = start;
	request->count = (int)count;
	request->serverHandles[0] = serverHandle;
	memcpy(request->attributeIds, attributeIds, sizeof(int32_t) * count);
	Enqueue(server, request);
	pthread_mutex_unlock(&server->lock);
	return S_OK;
}

/* A request still queued is dropped and OnCancelComplete follows; one already delivered (or
   unknown) gives E_FAIL. */
static HRESULT AsyncCancel(void *self, ULONG cancelId)
{
	Server *server = SERVER_OF(self, asyncVtbl);
	Request *previous = NULL;
	pthread_mutex_lock(&server->lock);
	for (Request *request = server->first; request != NULL; previous = request, request = request->next)
	{
		if (request->kind != 2 && request->cancelId == cancelId)
		{
			if (previous != NULL)
			{
				previous->next = request->next;
			}
			else
			{
				server->first = request->next;
			}
			if (server->last == request)
			{
				server->last = previous;
			}
			free(request->serverHandles);
			free(request->attributeIds);
			memset(request, 0, sizeof *request);
			request->kind = 2;
			request->cancelId = cancelId;
			Enqueue(server, request);
			pthread_mutex_unlock(&server->lock);
			return S_OK;
		}
	}
	pthread_mutex_unlock(&server->lock);
	return E_FAIL;
}

static const void *AsyncReadMethods[] =
{
	AsyncQueryInterface, AsyncAddRef, AsyncRelease,
	AsyncReadRaw, NotImplemented, NotImplemented, NotImplemented, NotImplemented, NotImplemented,
	AsyncReadAttribute, AsyncCancel
};

/* ---- connection point for IOPCHDA_DataCallback (one sink) ---- */

static HRESULT ContainerFindConnectionPoint(void *self, const GUID *iid, void **point)
{
	Server *server = SERVER_OF(self, containerVtbl);
	if (point == NULL)
	{
		return E_POINTER;
	}
	if (!SameGuid(iid, &IID_IOPCHDA_DataCallback))
	{
		*point = NULL;
		return (HRESULT)0x80040200 + 2; /* CONNECT_E_NOCONNECTION + 2 = CONNECT_E_CANNOTCONNECT */
	}
	*point = &server->pointVtbl;
	ServerAddRef(server);
	return S_OK;
}

static const void *ContainerMethods[] =
{
	ContainerQueryInterface, ContainerAddRef, ContainerRelease, NotImplemented, ContainerFindConnectionPoint
};

static HRESULT PointQueryInterface(void *self, const GUID *iid, void **object)
{
	Server *server = SERVER_OF(self, pointVtbl);
	if (object == NULL)
	{
		return E_POINTER;
	}
	if (!SameGuid(iid, &IID_IUnknown) && !SameGuid(iid, &IID_IConnectionPoint))
	{
		*object = NULL;
		return E_NOINTERFACE;
	}
	*object = self;
	ServerAddRef(server);
	return S_OK;
}

static ULONG PointAddRef(void *self)
{
	return ServerAddRef(SERVER_OF(self, pointVtbl));
}

static ULONG PointRelease(void *self)
{
	return ServerRelease(SERVER_OF(self, pointVtbl));
}

static HRESULT PointAdvise(void *self, Unknown *sink, ULONG *cookie)
{
	Server *server = SERVER_OF(self, pointVtbl);
	Callback *callback = NULL;
	if (sink == NULL || cookie == NULL)
	{
		return E_POINTER;
	}
	pthread_mutex_lock(&server->lock);
	if (server->sink != NULL)
	{
		pthread_mutex_unlock(&server->lock);
		return CONNECT_E_ADVISELIMIT;
	}
	pthread_mutex_unlock(&server->lock);
	HRESULT result = sink->vtbl->QueryInterface(sink, &IID_IOPCHDA_DataCallback, (void **)&callback);
	if (result < 0)
	{
		return (HRESULT)0x80040202; /* CONNECT_E_CANNOTCONNECT */
	}
	pthread_mutex_lock(&server->lock);
	server->sink = callback;
	pthread_mutex_unlock(&server->lock);
	*cookie = 1;
	return S_OK;
}

static HRESULT PointUnadvise(void *self, ULONG cookie)
{
	Server *server = SERVER_OF(self, pointVtbl);
	pthread_mutex_lock(&server->lock);
	Callback *sink = cookie == 1 ? server->sink : NULL;
	server->sink = NULL;
	pthread_mutex_unlock(&server->lock);
	if (sink == NULL)
	{
		return CONNECT_E_NOCONNECTION;
	}
	sink->vtbl->Release(sink);
	return S_OK;
}

static const void *PointMethods[] =
{
	PointQueryInterface, PointAddRef, PointRelease, NotImplemented, NotImplemented, PointAdvise, PointUnadvise, NotImplemented
};

/* ---- IEnumString over a copied list ---- */

typedef struct
{
	const void *vtbl;
	volatile ULONG references;
	int position;
	int count;
	char **names;
} EnumString;

EnumString *CreateEnumString(char **names, int count, int position);

static HRESULT EnumStringQueryInterface(EnumString *self, const GUID *iid, void **object)
{
	if (!SameGuid(iid, &IID_IUnknown) && !SameGuid(iid, &IID_IEnumString))
	{
		*object = NULL;
		return E_NOINTERFACE;
	}
	*object = self;
	__sync_add_and_fetch(&self->references, 1);
	return S_OK;
}

static ULONG EnumStringAddRef(EnumString *self)
{
	return __sync_add_and_fetch(&self->references, 1);
}

static ULONG EnumStringRelease(EnumString *self)
{
	ULONG references = __sync_sub_and_fetch(&self->references, 1);
	if (references == 0)
	{
		for (int i = 0; self->names != NULL && i < self->count; i++)
		{
			free(self->names[i]);
		}
		free(self->names);
		free(self);
	}
	return references;
}

static HRESULT EnumStringNext(EnumString *self, ULONG count, WCHAR **items, ULONG *fetched)
{
	ULONG copied = 0;
	while (copied < count && self->position < self->count)
	{
		items[copied++] = ToWideText(self->names[self->position++], 0);
	}
	if (fetched != NULL)
	{
		*fetched = copied;
	}
	return copied == count ? S_OK : S_FALSE;
}

static HRESULT EnumStringSkip(EnumString *self, ULONG count)
{
	int left = self->count - self->position;
	self->position += (int)count < left ? (int)count : left;
	return (int)count <= left ? S_OK : S_FALSE;
}

static HRESULT EnumStringReset(EnumString *self)
{
	self->position = 0;
	return S_OK;
}

static HRESULT EnumStringClone(EnumString *self, EnumString **clone)
{
	*clone = CreateEnumString(self->names, self->count, self->position);
	return *clone != NULL ? S_OK : E_OUTOFMEMORY;
}

static const void *EnumStringMethods[] =
{
	EnumStringQueryInterface, EnumStringAddRef, EnumStringRelease, EnumStringNext, EnumStringSkip, EnumStringReset, EnumStringClone
};


EnumString *CreateEnumString(char **names, int count, int position)
{
	EnumString *enumerator = calloc(1, sizeof(EnumString));
	if (enumerator == NULL)
	{
		return NULL;
	}
	enumerator->vtbl = EnumStringMethods;
	enumerator->references = 1;
	enumerator->position = position;
	enumerator->count = count;
	enumerator->names = calloc(count > 0 ? count : 1, sizeof(char *));
	for (int i = 0; enumerator->names != NULL && i < count; i++)
	{
		enumerator->names[i] = CopyString(names[i], strlen(names[i]));
	}
	return enumerator;
}

/* ---- IOPCHDA_Browser: dotted item ids make the tree ---- */

typedef struct
{
	const void *vtbl;
	volatile ULONG references;
	Server *server;
	char *position;
} Browser;

static HRESULT BrowserQueryInterface(Browser *self, const GUID *iid, void **object)
{
	if (!SameGuid(iid, &IID_IUnknown) && !SameGuid(iid, &IID_IOPCHDA_Browser))
	{
		*object = NULL;
		return E_NOINTERFACE;
	}
	*object = self;
	__sync_add_and_fetch(&self->references, 1);
	return S_OK;
}

static ULONG BrowserAddRef(Browser *self)
{
	return __sync_add_and_fetch(&self->references, 1);
}

static ULONG BrowserRelease(Browser *self)
{
	ULONG references = __sync_sub_and_fetch(&self->references, 1);
	if (references == 0)
	{
		ServerRelease(self->server);
		free(self->position);
		free(self);
	}
	return references;
}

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

static int IsBranch(Store *store, const char *path)
{
	for (int i = 0; i < store->count; i++)
	{
		if (*path != '\0' && Below(path, store->items[i].id) != NULL)
		{
			return 1;
		}
	}
	return 0;
}

static HRESULT BrowserGetEnum(Browser *self, int32_t browseType, EnumString **enumerator)
{
	Store *store = &self->server->store;
	char **names = calloc(store->count > 0 ? store->count : 1, sizeof(char *));
	int count = 0;
	if (browseType < 1 || browseType > 4)
	{
		free(names);
		return E_INVALIDARG;
	}
	for (int i = 0; names != NULL && i < store->count; i++)
	{
		const char *rest = browseType == 4 ? store->items[i].id : Below(self->position, store->items[i].id);
		const char *dot = rest != NULL ? strchr(rest, '.') : NULL;
		char *name = NULL;
		if (rest == NULL)
		{
			continue;
		}
		if (browseType == 1 && dot != NULL)
		{
			name = CopyString(rest, (size_t)(dot - rest));
		}
		else if ((browseType == 2 && dot == NULL) || browseType >= 3)
		{
			name = CopyString(rest, strlen(rest));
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
	*enumerator = names != NULL ? CreateEnumString(names, count, 0) : NULL;
	for (int k = 0; k < count; k++)
	{
		free(names[k]);
	}
	free(names);
	return *enumerator != NULL ? (count > 0 ? S_OK : S_FALSE) : E_OUTOFMEMORY;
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

static HRESULT BrowserChangeBrowsePosition(Browser *self, int32_t direction, const WCHAR *path)
{
	char *target;
	if (direction == 1)
	{
		char *dot = strrchr(self->position, '.');
		if (*self->position == '\0')
		{
			return E_FAIL;
		}
		target = CopyString(self->position, dot != NULL ? (size_t)(dot - self->position) : 0);
	}
	else
	{
		char *name = ToUtf8(path);
		target = direction == 2 && name != NULL ? Join(self->position, name) : name;
		if (direction == 2)
		{
			free(name);
		}
		else if (direction != 3)
		{
			free(target);
			return E_INVALIDARG;
		}
		if (target != NULL && *target != '\0' && !IsBranch(&self->server->store, target))
		{
			free(target);
			return E_INVALIDARG;
		}
	}
	if (target == NULL)
	{
		return E_OUTOFMEMORY;
	}
	free(self->position);
	self->position = target;
	return S_OK;
}

static HRESULT BrowserGetItemID(Browser *self, const WCHAR *node, WCHAR **itemId)
{
	char *name = ToUtf8(node);
	char *full = name != NULL ? Join(self->position, name) : NULL;
	HRESULT result = E_INVALIDARG;
	*itemId = NULL;
	if (full != NULL && (FindItem(&self->server->store, full) != NULL || IsBranch(&self->server->store, full)))
	{
		*itemId = ToWideText(full, 0);
		result = S_OK;
	}
	free(name);
	free(full);
	return result;
}

static HRESULT BrowserGetBranchPosition(Browser *self, WCHAR **position)
{
	*position = ToWideText(self->position, 0);
	return *position != NULL ? S_OK : E_OUTOFMEMORY;
}

static const void *BrowserMethods[] =
{
	BrowserQueryInterface, BrowserAddRef, BrowserRelease, BrowserGetEnum, BrowserChangeBrowsePosition,
	BrowserGetItemID, BrowserGetBranchPosition
};


static HRESULT CreateBrowser(Server *server, Unknown **browser)
{
	Browser *created = calloc(1, sizeof(Browser));
	if (created == NULL || (created->position = CopyString("", 0)) == NULL)
	{
		free(created);
		return E_OUTOFMEMORY;
	}
	created->vtbl = BrowserMethods;
	created->references = 1;
	created->server = server;
	ServerAddRef(server);
	*browser = (Unknown *)created;
	return S_OK;
}

/* Called by CoCreateInstance for a CLSID listed under the HDA category; vendor is its user type. */
HRESULT OPCHDACreateServer(const char *vendor, void *outer, const GUID *iid, void **object)
{
	if (outer != NULL)
	{
		return CLASS_E_NOAGGREGATION;
	}
	Server *server = calloc(1, sizeof(Server));
	if (server == NULL)
	{
		return E_OUTOFMEMORY;
	}
	server->serverVtbl = HdaServerMethods;
	server->syncVtbl = SyncReadMethods;
	server->asyncVtbl = AsyncReadMethods;
	server->containerVtbl = ContainerMethods;
	server->pointVtbl = PointMethods;
	server->references = 1;
	server->startTime = Now();
	server->vendor = CopyString(vendor, strlen(vendor));
	pthread_mutex_init(&server->lock, NULL);
	LoadStore(&server->store);
	HRESULT result = ServerQueryInterface(server, iid, object);
	ServerRelease(server);
	return result;
}
