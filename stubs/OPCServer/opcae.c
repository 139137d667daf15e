/*
 * Stand-in for an OPC Alarms & Events 1.x server object, created by the CoCreateInstance of ole32.c
 * for every CLSID that the OPCENUM_SERVERS list names under the AE 1.0 category.
 * Server interfaces: IOPCEventServer; subscription: IOPCEventSubscriptionMgt and
 * IConnectionPointContainer (one IConnectionPoint for IOPCEventSink); IOPCEventAreaBrowser and
 * IEnumString. Only the members the client calls do work, the others answer E_NOTIMPL.
 *
 * The plant is the text file named by OPCAE_SOURCES, one condition a line, fields separated by tabs:
 *     source id<TAB>condition<TAB>sub-conditions (name:severity, comma separated)<TAB>active sub-condition
 * A line with the source id alone declares a source without conditions. Dots in source ids make
 * the areas (the source "Plant.Boiler.Level" lies in the area "Plant.Boiler"). Each condition name
 * is one event category of the condition event type. The states live in memory, shared by all
 * server objects of the process. The file is read again whenever it changes: a condition whose
 * active sub-condition changed there becomes active (unacknowledged, with a new cookie) or
 * inactive, and the events go to the subscriptions whose filters pass them. Acknowledging and
 * enabling or disabling conditions change the states and send events too. While the file is
 * missing the server counts as stopped (as the DA stand-in does).
 *
 * Structures are laid out as the client declares them (4-byte packing) and allocated with
 * malloc, which is what Mono's FreeCoTaskMem releases. Each advised subscription has one worker
 * thread that delivers its events at the subscription's buffer time.
 */
#include <fnmatch.h>
#include <pthread.h>
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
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
#define CONNECT_E_CANNOTCONNECT ((HRESULT)0x80040202)
#define CO_E_SERVER_EXEC_FAILURE ((HRESULT)0x80080005)
#define RPC_E_DISCONNECTED ((HRESULT)0x80010108)
#define OPC_S_ALREADYACKED ((HRESULT)0x00040200)
#define OPC_E_INVALIDTIME ((HRESULT)0xC0040208)
#define OPC_E_BUSY ((HRESULT)0xC0040202)

#define OPC_CONDITION_EVENT 4
#define OPC_CONDITION_ENABLED 1
#define OPC_CONDITION_ACTIVE 2
#define OPC_CONDITION_ACKED 4
#define OPC_CHANGE_ACTIVE_STATE 0x01
#define OPC_CHANGE_ACK_STATE 0x02
#define OPC_CHANGE_ENABLE_STATE 0x04
#define OPC_CHANGE_SEVERITY 0x10
#define OPC_CHANGE_SUBCONDITION 0x20
#define OPC_CHANGE_MESSAGE 0x40
#define OPC_QUALITY_GOOD 0xC0
#define MIN_BUFFER_TIME 50

/* Shared with opchda.c. */
int SameGuid(const GUID *left, const GUID *right);
char *ToUtf8(const WCHAR *text);
WCHAR *ToWideText(const char *text, int bstr);
char *CopyString(const char *text, size_t length);
int64_t Now(void);

static const GUID IID_IUnknown = { 0x00000000, 0x0000, 0x0000, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };
static const GUID IID_IConnectionPointContainer = { 0xB196B284, 0xBAB4, 0x101A, { 0xB6, 0x9C, 0x00, 0xAA, 0x00, 0x34, 0x1D, 0x07 } };
static const GUID IID_IConnectionPoint = { 0xB196B286, 0xBAB4, 0x101A, { 0xB6, 0x9C, 0x00, 0xAA, 0x00, 0x34, 0x1D, 0x07 } };
static const GUID IID_IOPCEventServer = { 0x65168851, 0x5783, 0x11D1, { 0x84, 0xA0, 0x00, 0x60, 0x8C, 0xB8, 0xA7, 0xE9 } };
static const GUID IID_IOPCEventSubscriptionMgt = { 0x65168855, 0x5783, 0x11D1, { 0x84, 0xA0, 0x00, 0x60, 0x8C, 0xB8, 0xA7, 0xE9 } };
static const GUID IID_IOPCEventAreaBrowser = { 0x65168857, 0x5783, 0x11D1, { 0x84, 0xA0, 0x00, 0x60, 0x8C, 0xB8, 0xA7, 0xE9 } };
static const GUID IID_IOPCEventSink = { 0x6516885F, 0x5783, 0x11D1, { 0x84, 0xA0, 0x00, 0x60, 0x8C, 0xB8, 0xA7, 0xE9 } };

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

#pragma pack(push, 4)
typedef struct
{
	int64_t startTime, currentTime, lastUpdateTime;
	int32_t state;
	int16_t major, minor, build, reserved;
	WCHAR *vendor;
} EventServerStatus;

typedef struct
{
	int16_t changeMask, newState;
	WCHAR *source;
	int64_t time;
	WCHAR *message;
	int32_t eventType, category, severity;
	WCHAR *condition, *subCondition;
	int16_t quality, reserved;
	int32_t ackRequired;
	int64_t activeTime;
	int32_t cookie, attributeCount;
	void *attributes;
	WCHAR *actor;
} OnEventStruct;

typedef struct
{
	int16_t state, reserved1;
	WCHAR *activeSubCondition, *definition;
	int32_t severity;
	WCHAR *description;
	int16_t quality, reserved2;
	int64_t lastAckTime, subConditionLastActive, conditionLastActive, conditionLastInactive;
	WCHAR *acknowledger, *comment;
	int32_t subConditionCount;
	WCHAR **names, **definitions;
	int32_t *severities;
	WCHAR **descriptions;
	int32_t attributeCount;
	void *attributes;
	HRESULT *errors;
} ConditionState;
#pragma pack(pop)

/* ---- the plant, shared by every server object of the process ---- */

#define MAX_SUBCONDITIONS 8

typedef struct
{
	char *source;
	char *name;             /* NULL: a source without conditions */
	int category;
	int subCount;
	char *subNames[MAX_SUBCONDITIONS];
	int severities[MAX_SUBCONDITIONS];
	int active;             /* index of the active sub-condition, -1 */
	int state;
	int32_t cookie;
	int64_t activeTime, subActiveTime, inactiveTime, ackTime;
	char *acknowledger, *comment;
} AeCondition;

typedef struct
{
	int changeMask, newState, category, severity, ackRequired, refresh, lastRefresh;
	int64_t time, activeTime;
	int32_t cookie;
	char *source, *message, *condition, *subCondition, *actor;
} Event;

static pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t g_changed = PTHREAD_COND_INITIALIZER;
static struct
{
	int up;
	char *path;
	struct timespec modified;
	unsigned generation;
	int64_t startTime;
	int count;
	AeCondition *conditions;
	int categoryCount;
	char **categories;
	int32_t nextCookie;
} g_plant;

static void FreeCondition(AeCondition *condition)
{
	free(condition->source);
	free(condition->name);
	for (int s = 0; s < condition->subCount; s++)
	{
		free(condition->subNames[s]);
	}
	free(condition->acknowledger);
	free(condition->comment);
}

static void FreePlant(void)
{
	for (int i = 0; i < g_plant.count; i++)
	{
		FreeCondition(&g_plant.conditions[i]);
	}
	free(g_plant.conditions);
	g_plant.conditions = NULL;
	g_plant.count = 0;
	for (int i = 0; i < g_plant.categoryCount; i++)
	{
		free(g_plant.categories[i]);
	}
	free(g_plant.categories);
	g_plant.categories = NULL;
	g_plant.categoryCount = 0;
}

static int FindCondition(const char *source, const char *name)
{
	for (int i = 0; source != NULL && name != NULL && i < g_plant.count; i++)
	{
		if (g_plant.conditions[i].name != NULL && strcmp(g_plant.conditions[i].source, source) == 0
			&& strcmp(g_plant.conditions[i].name, name) == 0)
		{
			return i;
		}
	}
	return -1;
}

static int HasSource(const char *source)
{
	for (int i = 0; source != NULL && i < g_plant.count; i++)
	{
		if (strcmp(g_plant.conditions[i].source, source) == 0)
		{
			return 1;
		}
	}
	return 0;
}

static int CategoryOf(const char *name)
{
	for (int i = 0; i < g_plant.categoryCount; i++)
	{
		if (strcmp(g_plant.categories[i], name) == 0)
		{
			return i + 1;
		}
	}
	char **grown = realloc(g_plant.categories, sizeof(char *) * (g_plant.categoryCount + 1));
	if (grown == NULL)
	{
		return 0;
	}
	g_plant.categories = grown;
	g_plant.categories[g_plant.categoryCount] = CopyString(name, strlen(name));
	return ++g_plant.categoryCount;
}

/* Reads the file into a list of conditions (states not set). */
static int ReadPlant(const char *path, AeCondition **conditions)
{
	FILE *file = fopen(path, "r");
	char line[2048];
	int count = 0;
	*conditions = NULL;
	if (file == NULL)
	{
		return -1;
	}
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
		AeCondition condition;
		memset(&condition, 0, sizeof condition);
		condition.active = -1;
		condition.source = CopyString(fields[0], strlen(fields[0]));
		condition.name = fields[1] != NULL && *fields[1] != '\0' ? CopyString(fields[1], strlen(fields[1])) : NULL;
		for (char *sub = fields[2]; sub != NULL && *sub != '\0' && condition.subCount < MAX_SUBCONDITIONS; )
		{
			char *end = strchr(sub, ',');
			char *colon = strchr(sub, ':');
			size_t length = end != NULL ? (size_t)(end - sub) : strlen(sub);
			if (colon != NULL && (end == NULL || colon < end))
			{
				length = (size_t)(colon - sub);
				condition.severities[condition.subCount] = atoi(colon + 1);
			}
			else
			{
				condition.severities[condition.subCount] = 500;
			}
			condition.subNames[condition.subCount++] = CopyString(sub, length);
			sub = end != NULL ? end + 1 : NULL;
		}
		for (int s = 0; fields[3] != NULL && s < condition.subCount; s++)
		{
			if (strcmp(condition.subNames[s], fields[3]) == 0)
			{
				condition.active = s;
			}
		}
		AeCondition *grown = realloc(*conditions, sizeof(AeCondition) * (count + 1));
		if (grown == NULL)
		{
			FreeCondition(&condition);
			break;
		}
		*conditions = grown;
		(*conditions)[count++] = condition;
	}
	fclose(file);
	return count;
}

static void Publish(Event *event);

static Event *NewEvent(const AeCondition *condition, int changeMask, const char *actor)
{
	Event *event = calloc(1, sizeof(Event));
	char message[256];
	if (event == NULL)
	{
		return NULL;
	}
	int active = condition->active;
	snprintf(message, sizeof message, "%s %s %s", condition->source, condition->name,
		(condition->state & OPC_CONDITION_ACTIVE) != 0 && active >= 0 ? condition->subNames[active] : "normal");
	event->changeMask = changeMask;
	event->newState = condition->state;
	event->category = condition->category;
	event->severity = active >= 0 ? condition->severities[active] : 1;
	event->ackRequired = (condition->state & OPC_CONDITION_ACKED) == 0;
	event->time = Now();
	event->activeTime = condition->subActiveTime;
	event->cookie = condition->cookie;
	event->source = CopyString(condition->source, strlen(condition->source));
	event->message = CopyString(message, strlen(message));
	event->condition = CopyString(condition->name, strlen(condition->name));
	event->subCondition = active >= 0 && (condition->state & OPC_CONDITION_ACTIVE) != 0
		? CopyString(condition->subNames[active], strlen(condition->subNames[active])) : CopyString("", 0);
	event->actor = CopyString(actor != NULL ? actor : "", actor != NULL ? strlen(actor) : 0);
	return event;
}

/* Applies a sub-condition read from the file to a condition (under the lock), with its event. */
static void SetActive(AeCondition *condition, int active)
{
	int changeMask;
	if (active == condition->active)
	{
		return;
	}
	if (active >= 0)
	{
		changeMask = OPC_CHANGE_SUBCONDITION | OPC_CHANGE_SEVERITY | OPC_CHANGE_MESSAGE;
		condition->subActiveTime = Now();
		if (condition->active < 0)
		{
			changeMask |= OPC_CHANGE_ACTIVE_STATE | OPC_CHANGE_ACK_STATE;
			condition->activeTime = condition->subActiveTime;
			condition->state = (condition->state | OPC_CONDITION_ACTIVE) & ~OPC_CONDITION_ACKED;
			condition->cookie = ++g_plant.nextCookie;
		}
	}
	else
	{
		changeMask = OPC_CHANGE_ACTIVE_STATE | OPC_CHANGE_MESSAGE;
		condition->inactiveTime = Now();
		condition->state &= ~OPC_CONDITION_ACTIVE;
	}
	condition->active = active;
	if (condition->state & OPC_CONDITION_ENABLED)
	{
		Publish(NewEvent(condition, changeMask, NULL));
	}
}

/* Follows the file (under the lock): starts the plant, or applies what changed in it. False while
   the file is missing. */
static int Poll(void)
{
	const char *path = getenv("OPCAE_SOURCES");
	struct stat info;
	AeCondition *read;
	int moved = g_plant.up && (path == NULL || strcmp(path, g_plant.path) != 0);
	if (moved || path == NULL || stat(path, &info) != 0)
	{
		if (g_plant.up)
		{
			g_plant.up = 0;
			pthread_cond_broadcast(&g_changed);
		}
		if (!moved || path == NULL || stat(path, &info) != 0)
		{
			return 0;
		}
	}
	if (g_plant.up && info.st_mtim.tv_sec == g_plant.modified.tv_sec && info.st_mtim.tv_nsec == g_plant.modified.tv_nsec)
	{
		return 1;
	}
	int count = ReadPlant(path, &read);
	if (count < 0)
	{
		return g_plant.up;
	}
	g_plant.modified = info.st_mtim;
	if (!g_plant.up)
	{
		FreePlant();
		g_plant.conditions = read;
		g_plant.count = count;
		for (int i = 0; i < count; i++)
		{
			AeCondition *condition = &g_plant.conditions[i];
			condition->state = OPC_CONDITION_ENABLED | OPC_CONDITION_ACKED;
			condition->category = condition->name != NULL ? CategoryOf(condition->name) : 0;
			if (condition->active >= 0)
			{
				condition->state = OPC_CONDITION_ENABLED | OPC_CONDITION_ACTIVE;
				condition->activeTime = condition->subActiveTime = Now();
				condition->cookie = ++g_plant.nextCookie;
			}
		}
		free(g_plant.path);
		g_plant.path = CopyString(path, strlen(path));
		g_plant.up = 1;
		g_plant.generation++;
		g_plant.startTime = Now();
		return 1;
	}
	for (int i = 0; i < count; i++)
	{
		int index = FindCondition(read[i].source, read[i].name);
		if (index >= 0)
		{
			SetActive(&g_plant.conditions[index], read[i].active);
		}
		FreeCondition(&read[i]);
	}
	free(read);
	pthread_cond_broadcast(&g_changed);
	return 1;
}

static int Alive(unsigned generation)
{
	return Poll() && generation == g_plant.generation;
}

static char **CopyNames(int count)
{
	return calloc(count > 0 ? count : 1, sizeof(char *));
}

/* An array of LPWSTRs for the client. */
static WCHAR **WideArray(char **names, int count)
{
	WCHAR **array = malloc(sizeof(WCHAR *) * (count > 0 ? count : 1));
	for (int i = 0; array != NULL && i < count; i++)
	{
		array[i] = ToWideText(names[i], 0);
	}
	return array;
}

/* ---- objects ---- */

typedef struct Sink Sink;
typedef struct
{
	HRESULT (*QueryInterface)(Sink *self, const GUID *iid, void **object);
	ULONG (*AddRef)(Sink *self);
	ULONG (*Release)(Sink *self);
	HRESULT (*OnEvent)(Sink *self, int32_t subscription, int32_t refresh, int32_t lastRefresh, int32_t count, OnEventStruct *events);
} SinkVtbl;
struct Sink
{
	const SinkVtbl *vtbl;
};

typedef struct Server Server;
typedef struct Subscription Subscription;

struct Server
{
	const void *serverVtbl;
	volatile ULONG references;
	unsigned generation;
	char *vendor;
};

struct Subscription
{
	const void *mgtVtbl;         /* IOPCEventSubscriptionMgt (and IUnknown) */
	const void *containerVtbl;   /* IConnectionPointContainer */
	const void *pointVtbl;       /* IConnectionPoint */
	volatile ULONG references;
	Server *server;
	Subscription *next;
	int active;
	int bufferTime, maxSize;
	int32_t clientHandle;
	int eventTypes, lowSeverity, highSeverity;
	int categoryCount, areaCount, sourceCount;
	int32_t *categories;
	char **areas, **sources;
	Sink *sink;
	int workerRunning;
	int count;
	Event **events;
};

static Subscription *g_subscriptions;

#define OBJECT_OF(type, self, member) ((type *)((char *)(self) - offsetof(type, member)))

static void FreeEvent(Event *event)
{
	if (event != NULL)
	{
		free(event->source);
		free(event->message);
		free(event->condition);
		free(event->subCondition);
		free(event->actor);
		free(event);
	}
}

static char *AreaOf(const char *source)
{
	const char *dot = strrchr(source, '.');
	return CopyString(source, dot != NULL ? (size_t)(dot - source) : 0);
}

/* The subscription's filter passes the event: event type, category, severity, and its source
   among the sources or under one of the areas (names may be wildcard patterns). */
static int Passes(const Subscription *subscription, const Event *event)
{
	int passes = (subscription->eventTypes & OPC_CONDITION_EVENT) != 0
		&& event->severity >= subscription->lowSeverity && event->severity <= subscription->highSeverity;
	int found = subscription->categoryCount == 0;
	for (int i = 0; !found && i < subscription->categoryCount; i++)
	{
		found = subscription->categories[i] == event->category;
	}
	passes = passes && found;
	found = subscription->areaCount == 0 && subscription->sourceCount == 0;
	for (int i = 0; !found && i < subscription->sourceCount; i++)
	{
		found = fnmatch(subscription->sources[i], event->source, 0) == 0;
	}
	char *area = AreaOf(event->source);
	for (int i = 0; !found && area != NULL && i < subscription->areaCount; i++)
	{
		size_t length = strlen(subscription->areas[i]);
		found = fnmatch(subscription->areas[i], area, 0) == 0
			|| (strncmp(area, subscription->areas[i], length) == 0 && area[length] == '.');
	}
	free(area);
	return passes && found;
}

/* Queues an event (under the lock) for every advised, active subscription that it passes. */
static void Queue(Subscription *subscription, Event *event)
{
	Event **grown = realloc(subscription->events, sizeof(Event *) * (subscription->count + 1));
	if (grown == NULL)
	{
		FreeEvent(event);
		return;
	}
	subscription->events = grown;
	subscription->events[subscription->count++] = event;
}

static Event *CopyEvent(const Event *event)
{
	Event *copy = malloc(sizeof(Event));
	if (copy != NULL)
	{
		*copy = *event;
		copy->source = CopyString(event->source, strlen(event->source));
		copy->message = CopyString(event->message, strlen(event->message));
		copy->condition = CopyString(event->condition, strlen(event->condition));
		copy->subCondition = CopyString(event->subCondition, strlen(event->subCondition));
		copy->actor = CopyString(event->actor, strlen(event->actor));
	}
	return copy;
}

static void Publish(Event *event)
{
	if (event == NULL)
	{
		return;
	}
	for (Subscription *subscription = g_subscriptions; subscription != NULL; subscription = subscription->next)
	{
		if (subscription->sink != NULL && subscription->active && g_plant.up && subscription->server->generation == g_plant.generation
			&& Passes(subscription, event))
		{
			Queue(subscription, CopyEvent(event));
		}
	}
	FreeEvent(event);
	pthread_cond_broadcast(&g_changed);
}

static ULONG ServerAddRef(Server *server)
{
	return __sync_add_and_fetch(&server->references, 1);
}

static ULONG ServerRelease(Server *server)
{
	ULONG references = __sync_sub_and_fetch(&server->references, 1);
	if (references == 0)
	{
		free(server->vendor);
		free(server);
	}
	return references;
}

static HRESULT ServerQueryInterface(Server *server, const GUID *iid, void **object)
{
	if (!SameGuid(iid, &IID_IUnknown) && !SameGuid(iid, &IID_IOPCEventServer))
	{
		*object = NULL;
		return E_NOINTERFACE;
	}
	*object = &server->serverVtbl;
	ServerAddRef(server);
	return S_OK;
}

static ULONG SubscriptionAddRef(Subscription *subscription)
{
	return __sync_add_and_fetch(&subscription->references, 1);
}

static void FreeNames(char **names, int count)
{
	for (int i = 0; names != NULL && i < count; i++)
	{
		free(names[i]);
	}
	free(names);
}

static ULONG SubscriptionRelease(Subscription *subscription)
{
	ULONG references = __sync_sub_and_fetch(&subscription->references, 1);
	if (references == 0)
	{
		pthread_mutex_lock(&g_lock);
		for (Subscription **link = &g_subscriptions; *link != NULL; link = &(*link)->next)
		{
			if (*link == subscription)
			{
				*link = subscription->next;
				break;
			}
		}
		pthread_mutex_unlock(&g_lock);
		for (int i = 0; i < subscription->count; i++)
		{
			FreeEvent(subscription->events[i]);
		}
		free(subscription->events);
		if (subscription->sink != NULL)
		{
			subscription->sink->vtbl->Release(subscription->sink);
		}
		free(subscription->categories);
		FreeNames(subscription->areas, subscription->areaCount);
		FreeNames(subscription->sources, subscription->sourceCount);
		ServerRelease(subscription->server);
		free(subscription);
	}
	return references;
}

static HRESULT SubscriptionQueryInterface(Subscription *subscription, const GUID *iid, void **object)
{
	if (SameGuid(iid, &IID_IUnknown) || SameGuid(iid, &IID_IOPCEventSubscriptionMgt))
	{
		*object = &subscription->mgtVtbl;
	}
	else if (SameGuid(iid, &IID_IConnectionPointContainer))
	{
		*object = &subscription->containerVtbl;
	}
	else
	{
		*object = NULL;
		return E_NOINTERFACE;
	}
	SubscriptionAddRef(subscription);
	return S_OK;
}

#define DEFINE_UNKNOWN(prefix, type, member, query, addRef, release) \
	static HRESULT prefix##QueryInterface(void *self, const GUID *iid, void **object) { return query(OBJECT_OF(type, self, member), iid, object); } \
	static ULONG prefix##AddRef(void *self) { return addRef(OBJECT_OF(type, self, member)); } \
	static ULONG prefix##Release(void *self) { return release(OBJECT_OF(type, self, member)); }

DEFINE_UNKNOWN(Ae, Server, serverVtbl, ServerQueryInterface, ServerAddRef, ServerRelease)
DEFINE_UNKNOWN(Mgt, Subscription, mgtVtbl, SubscriptionQueryInterface, SubscriptionAddRef, SubscriptionRelease)
DEFINE_UNKNOWN(Container, Subscription, containerVtbl, SubscriptionQueryInterface, SubscriptionAddRef, SubscriptionRelease)

#define LOCK_ALIVE(server) \
	pthread_mutex_lock(&g_lock); \
	if (!Alive((server)->generation)) { pthread_mutex_unlock(&g_lock); return RPC_E_DISCONNECTED; }

/* ---- IOPCEventServer ---- */

static HRESULT AeGetStatus(void *self, EventServerStatus **status)
{
	Server *server = OBJECT_OF(Server, self, serverVtbl);
	*status = NULL;
	LOCK_ALIVE(server)
	int64_t start = g_plant.startTime;
	pthread_mutex_unlock(&g_lock);
	*status = calloc(1, sizeof(EventServerStatus));
	if (*status == NULL)
	{
		return E_OUTOFMEMORY;
	}
	(*status)->startTime = start;
	(*status)->currentTime = (*status)->lastUpdateTime = Now();
	(*status)->state = 1; /* OPCAE_STATUS_RUNNING */
	(*status)->major = 1;
	(*status)->minor = 10;
	(*status)->vendor = ToWideText(server->vendor, 0);
	return S_OK;
}

extern const void *SubscriptionMgtMethods[], *SubscriptionContainerMethods[], *SubscriptionPointMethods[];

static HRESULT AeCreateEventSubscription(void *self, int32_t active, int32_t bufferTime, int32_t maxSize, int32_t clientHandle,
	const GUID *iid, void **object, int32_t *revisedBufferTime, int32_t *revisedMaxSize)
{
	Server *server = OBJECT_OF(Server, self, serverVtbl);
	*object = NULL;
	Subscription *subscription = calloc(1, sizeof(Subscription));
	if (subscription == NULL)
	{
		return E_OUTOFMEMORY;
	}
	LOCK_ALIVE(server)
	subscription->mgtVtbl = SubscriptionMgtMethods;
	subscription->containerVtbl = SubscriptionContainerMethods;
	subscription->pointVtbl = SubscriptionPointMethods;
	subscription->references = 1;
	subscription->server = server;
	ServerAddRef(server);
	subscription->active = active != 0;
	subscription->bufferTime = bufferTime < MIN_BUFFER_TIME ? MIN_BUFFER_TIME : bufferTime;
	subscription->maxSize = maxSize;
	subscription->clientHandle = clientHandle;
	subscription->eventTypes = 7;
	subscription->lowSeverity = 1;
	subscription->highSeverity = 1000;
	subscription->next = g_subscriptions;
	g_subscriptions = subscription;
	*revisedBufferTime = subscription->bufferTime;
	*revisedMaxSize = maxSize;
	pthread_mutex_unlock(&g_lock);
	HRESULT result = SubscriptionQueryInterface(subscription, iid, object);
	SubscriptionRelease(subscription);
	return result < 0 ? result : bufferTime != subscription->bufferTime ? (HRESULT)0x0004000D /* OPC_S_INVALIDBUFFERTIME */ : S_OK;
}

static HRESULT AeQueryAvailableFilters(void *self, int32_t *mask)
{
	*mask = 0x1F; /* event, category, severity, area, source */
	return S_OK;
}

static HRESULT AeQueryEventCategories(void *self, int32_t eventType, int32_t *count, int32_t **ids, WCHAR ***descriptions)
{
	Server *server = OBJECT_OF(Server, self, serverVtbl);
	*count = 0;
	*ids = NULL;
	*descriptions = NULL;
	LOCK_ALIVE(server)
	int total = (eventType & OPC_CONDITION_EVENT) != 0 ? g_plant.categoryCount : 0;
	*ids = malloc(sizeof(int32_t) * (total > 0 ? total : 1));
	*descriptions = WideArray(g_plant.categories, total);
	for (int i = 0; *ids != NULL && i < total; i++)
	{
		(*ids)[i] = i + 1;
	}
	*count = total;
	pthread_mutex_unlock(&g_lock);
	return S_OK;
}

/* The distinct names picked from the conditions (under the lock): condition names of a category,
   or sub-condition names of a condition, or the condition names of a source. */
static HRESULT Names(int kind, int category, const WCHAR *wide, int32_t *count, WCHAR ***names)
{
	char *text = wide != NULL ? ToUtf8(wide) : NULL;
	char **found = CopyNames(g_plant.count * MAX_SUBCONDITIONS);
	int total = 0, matched = 0;
	for (int i = 0; found != NULL && i < g_plant.count; i++)
	{
		AeCondition *condition = &g_plant.conditions[i];
		if (kind != 0 && text == NULL)
		{
			break;
		}
		if (kind == 2 && strcmp(condition->source, text) == 0)
		{
			matched = 1;
		}
		if (condition->name == NULL || (kind == 0 && condition->category != category)
			|| (kind == 1 && strcmp(condition->name, text) != 0) || (kind == 2 && strcmp(condition->source, text) != 0))
		{
			continue;
		}
		matched = 1;
		for (int s = 0; s < (kind == 1 ? condition->subCount : 1); s++)
		{
			const char *name = kind == 1 ? condition->subNames[s] : condition->name;
			int seen = 0;
			for (int k = 0; !seen && k < total; k++)
			{
				seen = strcmp(found[k], name) == 0;
			}
			if (!seen)
			{
				found[total++] = CopyString(name, strlen(name));
			}
		}
	}
	free(text);
	*count = total;
	*names = WideArray(found, total);
	FreeNames(found, total);
	return matched || kind == 0 ? S_OK : E_INVALIDARG;
}

static HRESULT AeQueryConditionNames(void *self, int32_t category, int32_t *count, WCHAR ***names)
{
	Server *server = OBJECT_OF(Server, self, serverVtbl);
	LOCK_ALIVE(server)
	HRESULT result = category >= 1 && category <= g_plant.categoryCount ? Names(0, category, NULL, count, names) : E_INVALIDARG;
	pthread_mutex_unlock(&g_lock);
	return result;
}

static HRESULT AeQuerySubConditionNames(void *self, const WCHAR *condition, int32_t *count, WCHAR ***names)
{
	Server *server = OBJECT_OF(Server, self, serverVtbl);
	LOCK_ALIVE(server)
	HRESULT result = Names(1, 0, condition, count, names);
	pthread_mutex_unlock(&g_lock);
	return result;
}

static HRESULT AeQuerySourceConditions(void *self, const WCHAR *source, int32_t *count, WCHAR ***names)
{
	Server *server = OBJECT_OF(Server, self, serverVtbl);
	LOCK_ALIVE(server)
	HRESULT result = Names(2, 0, source, count, names);
	pthread_mutex_unlock(&g_lock);
	return result;
}

/* The conditions carry no vendor attributes. */
static HRESULT AeQueryEventAttributes(void *self, int32_t category, int32_t *count, int32_t **ids, WCHAR ***descriptions, uint16_t **types)
{
	*count = 0;
	*ids = malloc(sizeof(int32_t));
	*descriptions = malloc(sizeof(WCHAR *));
	*types = malloc(sizeof(uint16_t));
	return S_OK;
}

static HRESULT AeGetConditionState(void *self, const WCHAR *source, const WCHAR *name, int32_t attributeCount,
	const int32_t *attributeIds, ConditionState **state)
{
	Server *server = OBJECT_OF(Server, self, serverVtbl);
	char *sourceText = ToUtf8(source), *nameText = ToUtf8(name);
	*state = NULL;
	pthread_mutex_lock(&g_lock);
	if (!Alive(server->generation))
	{
		pthread_mutex_unlock(&g_lock);
		free(sourceText);
		free(nameText);
		return RPC_E_DISCONNECTED;
	}
	int index = FindCondition(sourceText, nameText);
	free(sourceText);
	free(nameText);
	if (index < 0 || (*state = calloc(1, sizeof(ConditionState))) == NULL)
	{
		pthread_mutex_unlock(&g_lock);
		return index < 0 ? E_INVALIDARG : E_OUTOFMEMORY;
	}
	AeCondition *condition = &g_plant.conditions[index];
	ConditionState *result = *state;
	char description[256];
	int active = condition->active;
	result->state = (int16_t)condition->state;
	if (active >= 0)
	{
		snprintf(description, sizeof description, "%s %s", condition->name, condition->subNames[active]);
		result->activeSubCondition = ToWideText(condition->subNames[active], 0);
		result->definition = ToWideText(condition->subNames[active], 0);
		result->severity = condition->severities[active];
		result->description = ToWideText(description, 0);
	}
	result->quality = OPC_QUALITY_GOOD;
	result->lastAckTime = condition->ackTime;
	result->subConditionLastActive = condition->subActiveTime;
	result->conditionLastActive = condition->activeTime;
	result->conditionLastInactive = condition->inactiveTime;
	result->acknowledger = condition->acknowledger != NULL ? ToWideText(condition->acknowledger, 0) : NULL;
	result->comment = condition->comment != NULL ? ToWideText(condition->comment, 0) : NULL;
	result->subConditionCount = condition->subCount;
	result->names = WideArray(condition->subNames, condition->subCount);
	result->definitions = WideArray(condition->subNames, condition->subCount);
	result->descriptions = WideArray(condition->subNames, condition->subCount);
	result->severities = malloc(sizeof(int32_t) * (condition->subCount > 0 ? condition->subCount : 1));
	for (int s = 0; result->severities != NULL && s < condition->subCount; s++)
	{
		result->severities[s] = condition->severities[s];
	}
	result->attributeCount = attributeCount;
	result->attributes = calloc(attributeCount > 0 ? attributeCount : 1, 16);
	result->errors = malloc(sizeof(HRESULT) * (attributeCount > 0 ? attributeCount : 1));
	for (int i = 0; result->errors != NULL && i < attributeCount; i++)
	{
		result->errors[i] = E_INVALIDARG; /* no attribute of this id */
	}
	pthread_mutex_unlock(&g_lock);
	return S_OK;
}

/* Enables or disables the conditions of the given sources, or of the sources under the given
   areas; each change is an event. */
static HRESULT EnableConditions(Server *server, int count, WCHAR **names, int byArea, int enable)
{
	HRESULT result = S_OK;
	LOCK_ALIVE(server)
	for (int n = 0; n < count; n++)
	{
		char *name = ToUtf8(names[n]);
		int found = 0;
		size_t length = name != NULL ? strlen(name) : 0;
		for (int i = 0; name != NULL && i < g_plant.count; i++)
		{
			AeCondition *condition = &g_plant.conditions[i];
			int match = byArea ? strncmp(condition->source, name, length) == 0 && condition->source[length] == '.'
				: strcmp(condition->source, name) == 0;
			if (!match)
			{
				continue;
			}
			found = 1;
			if (condition->name == NULL || ((condition->state & OPC_CONDITION_ENABLED) != 0) == enable)
			{
				continue;
			}
			condition->state = enable ? condition->state | OPC_CONDITION_ENABLED : condition->state & ~OPC_CONDITION_ENABLED;
			Publish(NewEvent(condition, OPC_CHANGE_ENABLE_STATE, NULL));
		}
		if (!found)
		{
			result = E_INVALIDARG;
		}
		free(name);
	}
	pthread_mutex_unlock(&g_lock);
	return result;
}

static HRESULT AeEnableConditionByArea(void *self, int32_t count, WCHAR **areas)
{
	return EnableConditions(OBJECT_OF(Server, self, serverVtbl), count, areas, 1, 1);
}

static HRESULT AeEnableConditionBySource(void *self, int32_t count, WCHAR **sources)
{
	return EnableConditions(OBJECT_OF(Server, self, serverVtbl), count, sources, 0, 1);
}

static HRESULT AeDisableConditionByArea(void *self, int32_t count, WCHAR **areas)
{
	return EnableConditions(OBJECT_OF(Server, self, serverVtbl), count, areas, 1, 0);
}

static HRESULT AeDisableConditionBySource(void *self, int32_t count, WCHAR **sources)
{
	return EnableConditions(OBJECT_OF(Server, self, serverVtbl), count, sources, 0, 0);
}

/* An acknowledgement names the condition's current cookie and the active time its events carry (that of the current sub-condition). */
static HRESULT AeAckCondition(void *self, int32_t count, const WCHAR *acknowledger, const WCHAR *comment, WCHAR **sources,
	WCHAR **names, const int64_t *activeTimes, const int32_t *cookies, HRESULT **errors)
{
	Server *server = OBJECT_OF(Server, self, serverVtbl);
	HRESULT result = S_OK;
	*errors = calloc(count > 0 ? count : 1, sizeof(HRESULT));
	if (*errors == NULL)
	{
		return E_OUTOFMEMORY;
	}
	LOCK_ALIVE(server)
	char *actor = acknowledger != NULL ? ToUtf8(acknowledger) : CopyString("", 0);
	char *note = comment != NULL ? ToUtf8(comment) : CopyString("", 0);
	for (int i = 0; i < count; i++)
	{
		char *source = ToUtf8(sources[i]), *name = ToUtf8(names[i]);
		int index = FindCondition(source, name);
		AeCondition *condition = index >= 0 ? &g_plant.conditions[index] : NULL;
		free(source);
		free(name);
		(*errors)[i] = condition == NULL || condition->cookie != cookies[i] ? E_INVALIDARG
			: condition->subActiveTime != activeTimes[i] ? OPC_E_INVALIDTIME
			: (condition->state & OPC_CONDITION_ACKED) != 0 ? OPC_S_ALREADYACKED : S_OK;
		if ((*errors)[i] != S_OK)
		{
			result = S_FALSE;
			continue;
		}
		condition->state |= OPC_CONDITION_ACKED;
		condition->ackTime = Now();
		free(condition->acknowledger);
		free(condition->comment);
		condition->acknowledger = CopyString(actor, strlen(actor));
		condition->comment = CopyString(note, strlen(note));
		if (condition->state & OPC_CONDITION_ENABLED)
		{
			Publish(NewEvent(condition, OPC_CHANGE_ACK_STATE, actor));
		}
	}
	free(actor);
	free(note);
	pthread_mutex_unlock(&g_lock);
	return result;
}

static HRESULT CreateAreaBrowser(Server *server, void **object);

static HRESULT AeCreateAreaBrowser(void *self, const GUID *iid, void **object)
{
	Server *server = OBJECT_OF(Server, self, serverVtbl);
	*object = NULL;
	if (!SameGuid(iid, &IID_IUnknown) && !SameGuid(iid, &IID_IOPCEventAreaBrowser))
	{
		return E_NOINTERFACE;
	}
	LOCK_ALIVE(server)
	pthread_mutex_unlock(&g_lock);
	return CreateAreaBrowser(server, object);
}

static const void *ServerMethods[] =
{
	AeQueryInterface, AeAddRef, AeRelease,
	AeGetStatus, AeCreateEventSubscription, AeQueryAvailableFilters, AeQueryEventCategories, AeQueryConditionNames,
	AeQuerySubConditionNames, AeQuerySourceConditions, AeQueryEventAttributes, NotImplemented, AeGetConditionState,
	AeEnableConditionByArea, AeEnableConditionBySource, AeDisableConditionByArea, AeDisableConditionBySource,
	AeAckCondition, AeCreateAreaBrowser
};

/* ---- IOPCEventSubscriptionMgt ---- */

static char **ReadNames(int count, WCHAR **names)
{
	char **copies = CopyNames(count);
	for (int i = 0; copies != NULL && i < count; i++)
	{
		copies[i] = ToUtf8(names[i]);
	}
	return copies;
}

static HRESULT MgtSetFilter(void *self, int32_t eventTypes, int32_t categoryCount, const int32_t *categories, int32_t lowSeverity,
	int32_t highSeverity, int32_t areaCount, WCHAR **areas, int32_t sourceCount, WCHAR **sources)
{
	Subscription *subscription = OBJECT_OF(Subscription, self, mgtVtbl);
	if ((eventTypes & 7) == 0 || lowSeverity < 1 || highSeverity > 1000 || lowSeverity > highSeverity || categoryCount < 0)
	{
		return E_INVALIDARG;
	}
	LOCK_ALIVE(subscription->server)
	for (int i = 0; i < categoryCount; i++)
	{
		if (categories[i] < 1 || categories[i] > g_plant.categoryCount)
		{
			pthread_mutex_unlock(&g_lock);
			return E_INVALIDARG;
		}
	}
	free(subscription->categories);
	FreeNames(subscription->areas, subscription->areaCount);
	FreeNames(subscription->sources, subscription->sourceCount);
	subscription->eventTypes = eventTypes;
	subscription->lowSeverity = lowSeverity;
	subscription->highSeverity = highSeverity;
	subscription->categoryCount = categoryCount;
	subscription->categories = malloc(sizeof(int32_t) * (categoryCount > 0 ? categoryCount : 1));
	if (subscription->categories != NULL && categoryCount > 0)
	{
		memcpy(subscription->categories, categories, sizeof(int32_t) * categoryCount);
	}
	subscription->areaCount = areaCount;
	subscription->areas = ReadNames(areaCount, areas);
	subscription->sourceCount = sourceCount;
	subscription->sources = ReadNames(sourceCount, sources);
	pthread_mutex_unlock(&g_lock);
	return S_OK;
}

static HRESULT MgtGetFilter(void *self, int32_t *eventTypes, int32_t *categoryCount, int32_t **categories, int32_t *lowSeverity,
	int32_t *highSeverity, int32_t *areaCount, WCHAR ***areas, int32_t *sourceCount, WCHAR ***sources)
{
	Subscription *subscription = OBJECT_OF(Subscription, self, mgtVtbl);
	LOCK_ALIVE(subscription->server)
	*eventTypes = subscription->eventTypes;
	*lowSeverity = subscription->lowSeverity;
	*highSeverity = subscription->highSeverity;
	*categoryCount = subscription->categoryCount;
	*categories = malloc(sizeof(int32_t) * (subscription->categoryCount > 0 ? subscription->categoryCount : 1));
	if (*categories != NULL && subscription->categoryCount > 0)
	{
		memcpy(*categories, subscription->categories, sizeof(int32_t) * subscription->categoryCount);
	}
	*areaCount = subscription->areaCount;
	*areas = WideArray(subscription->areas, subscription->areaCount);
	*sourceCount = subscription->sourceCount;
	*sources = WideArray(subscription->sources, subscription->sourceCount);
	pthread_mutex_unlock(&g_lock);
	return S_OK;
}

/* No vendor attributes exist: only an empty selection is taken. */
static HRESULT MgtSelectReturnedAttributes(void *self, int32_t category, int32_t count, const int32_t *ids)
{
	return count == 0 ? S_OK : E_INVALIDARG;
}

static HRESULT MgtGetReturnedAttributes(void *self, int32_t category, int32_t *count, int32_t **ids)
{
	*count = 0;
	*ids = malloc(sizeof(int32_t));
	return S_OK;
}

/* Queues the active or unacknowledged conditions that pass the filter, marked as a refresh. */
static HRESULT MgtRefresh(void *self, int32_t connection)
{
	Subscription *subscription = OBJECT_OF(Subscription, self, mgtVtbl);
	int queued = 0;
	LOCK_ALIVE(subscription->server)
	if (subscription->sink == NULL || connection != 1)
	{
		pthread_mutex_unlock(&g_lock);
		return E_INVALIDARG;
	}
	for (int i = 0; i < subscription->count; i++)
	{
		if (subscription->events[i]->refresh)
		{
			pthread_mutex_unlock(&g_lock);
			return OPC_E_BUSY;
		}
	}
	for (int i = 0; i < g_plant.count; i++)
	{
		AeCondition *condition = &g_plant.conditions[i];
		if (condition->name == NULL || (condition->state & OPC_CONDITION_ENABLED) == 0
			|| (condition->state & (OPC_CONDITION_ACTIVE | OPC_CONDITION_ACKED)) == OPC_CONDITION_ACKED)
		{
			continue;
		}
		Event *event = NewEvent(condition, 0, NULL);
		if (event != NULL && Passes(subscription, event))
		{
			event->refresh = 1;
			Queue(subscription, event);
			queued++;
		}
		else
		{
			FreeEvent(event);
		}
	}
	Event *last = calloc(1, sizeof(Event));
	if (last != NULL)
	{
		last->refresh = last->lastRefresh = 1;
		Queue(subscription, last);
	}
	pthread_cond_broadcast(&g_changed);
	pthread_mutex_unlock(&g_lock);
	return S_OK;
}

static HRESULT MgtCancelRefresh(void *self, int32_t connection)
{
	Subscription *subscription = OBJECT_OF(Subscription, self, mgtVtbl);
	int kept = 0, cancelled = 0;
	LOCK_ALIVE(subscription->server)
	for (int i = 0; i < subscription->count; i++)
	{
		if (subscription->events[i]->refresh && !subscription->events[i]->lastRefresh)
		{
			FreeEvent(subscription->events[i]);
			cancelled = 1;
		}
		else
		{
			subscription->events[kept++] = subscription->events[i];
		}
	}
	subscription->count = kept;
	pthread_mutex_unlock(&g_lock);
	return cancelled ? S_OK : E_FAIL;
}

static HRESULT MgtGetState(void *self, int32_t *active, int32_t *bufferTime, int32_t *maxSize, int32_t *clientHandle)
{
	Subscription *subscription = OBJECT_OF(Subscription, self, mgtVtbl);
	LOCK_ALIVE(subscription->server)
	*active = subscription->active;
	*bufferTime = subscription->bufferTime;
	*maxSize = subscription->maxSize;
	*clientHandle = subscription->clientHandle;
	pthread_mutex_unlock(&g_lock);
	return S_OK;
}

/* A null pointer leaves that setting as it is. */
static HRESULT MgtSetState(void *self, const int32_t *active, const int32_t *bufferTime, const int32_t *maxSize, int32_t clientHandle,
	int32_t *revisedBufferTime, int32_t *revisedMaxSize)
{
	Subscription *subscription = OBJECT_OF(Subscription, self, mgtVtbl);
	LOCK_ALIVE(subscription->server)
	if (active != NULL)
	{
		subscription->active = *active != 0;
	}
	if (bufferTime != NULL)
	{
		subscription->bufferTime = *bufferTime < MIN_BUFFER_TIME ? MIN_BUFFER_TIME : *bufferTime;
	}
	if (maxSize != NULL)
	{
		subscription->maxSize = *maxSize;
	}
	subscription->clientHandle = clientHandle;
	*revisedBufferTime = subscription->bufferTime;
	*revisedMaxSize = subscription->maxSize;
	pthread_cond_broadcast(&g_changed);
	pthread_mutex_unlock(&g_lock);
	return S_OK;
}

const void *SubscriptionMgtMethods[] =
{
	MgtQueryInterface, MgtAddRef, MgtRelease,
	MgtSetFilter, MgtGetFilter, MgtSelectReturnedAttributes, MgtGetReturnedAttributes, MgtRefresh, MgtCancelRefresh,
	MgtGetState, MgtSetState
};

/* ---- event delivery: one worker thread per advised subscription ---- */

static void FillEvent(OnEventStruct *target, const Event *event)
{
	memset(target, 0, sizeof *target);
	target->changeMask = (int16_t)event->changeMask;
	target->newState = (int16_t)event->newState;
	target->source = ToWideText(event->source, 0);
	target->time = event->time;
	target->message = ToWideText(event->message, 0);
	target->eventType = OPC_CONDITION_EVENT;
	target->category = event->category;
	target->severity = event->severity;
	target->condition = ToWideText(event->condition, 0);
	target->subCondition = ToWideText(event->subCondition, 0);
	target->quality = OPC_QUALITY_GOOD;
	target->ackRequired = event->ackRequired;
	target->activeTime = event->activeTime;
	target->cookie = event->cookie;
	target->actor = ToWideText(event->actor, 0);
}

static void FreeEventStruct(OnEventStruct *target)
{
	free(target->source);
	free(target->message);
	free(target->condition);
	free(target->subCondition);
	free(target->actor);
}

/* Sends the queued events (called and returning under the lock; the sink is called without it):
   plain events together, a refresh in its own calls. */
static void Deliver(Subscription *subscription)
{
	int count = 0, refresh = 0, lastRefresh = 0;
	while (count < subscription->count && (count == 0 || subscription->events[count]->refresh == subscription->events[0]->refresh)
		&& (subscription->maxSize <= 0 || count < subscription->maxSize))
	{
		refresh = subscription->events[count]->refresh;
		if (subscription->events[count++]->lastRefresh)
		{
			lastRefresh = 1;
			break;
		}
	}
	Event **taken = malloc(sizeof(Event *) * (count > 0 ? count : 1));
	OnEventStruct *events = calloc(count > 0 ? count : 1, sizeof(OnEventStruct));
	Sink *sink = subscription->sink;
	int32_t handle = subscription->clientHandle;
	if (taken == NULL || events == NULL || count == 0)
	{
		free(taken);
		free(events);
		return;
	}
	memcpy(taken, subscription->events, sizeof(Event *) * count);
	memmove(subscription->events, subscription->events + count, sizeof(Event *) * (subscription->count - count));
	subscription->count -= count;
	int filled = 0;
	for (int i = 0; i < count; i++)
	{
		if (taken[i]->source != NULL)
		{
			FillEvent(&events[filled++], taken[i]);
		}
		FreeEvent(taken[i]);
	}
	free(taken);
	sink->vtbl->AddRef(sink);
	pthread_mutex_unlock(&g_lock);
	sink->vtbl->OnEvent(sink, handle, refresh, lastRefresh, filled, events);
	sink->vtbl->Release(sink);
	for (int i = 0; i < filled; i++)
	{
		FreeEventStruct(&events[i]);
	}
	free(events);
	pthread_mutex_lock(&g_lock);
}

static void *Worker(void *argument)
{
	Subscription *subscription = argument;
	pthread_mutex_lock(&g_lock);
	while (subscription->sink != NULL)
	{
		struct timespec next;
		if (Alive(subscription->server->generation) && subscription->active && subscription->count > 0)
		{
			Deliver(subscription);
			continue;
		}
		clock_gettime(CLOCK_REALTIME, &next);
		next.tv_nsec += (long)subscription->bufferTime * 1000000L;
		next.tv_sec += next.tv_nsec / 1000000000L;
		next.tv_nsec %= 1000000000L;
		pthread_cond_timedwait(&g_changed, &g_lock, &next);
	}
	subscription->workerRunning = 0;
	pthread_mutex_unlock(&g_lock);
	SubscriptionRelease(subscription);
	return NULL;
}

/* ---- connection point for IOPCEventSink ---- */

static HRESULT ContainerFindConnectionPoint(void *self, const GUID *iid, void **point)
{
	Subscription *subscription = OBJECT_OF(Subscription, self, containerVtbl);
	if (!SameGuid(iid, &IID_IOPCEventSink))
	{
		*point = NULL;
		return CONNECT_E_CANNOTCONNECT;
	}
	*point = &subscription->pointVtbl;
	SubscriptionAddRef(subscription);
	return S_OK;
}

const void *SubscriptionContainerMethods[] =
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
	SubscriptionAddRef(OBJECT_OF(Subscription, self, pointVtbl));
	return S_OK;
}

static ULONG PointAddRef(void *self)
{
	return SubscriptionAddRef(OBJECT_OF(Subscription, self, pointVtbl));
}

static ULONG PointRelease(void *self)
{
	return SubscriptionRelease(OBJECT_OF(Subscription, self, pointVtbl));
}

static HRESULT PointAdvise(void *self, Unknown *unknown, ULONG *cookie)
{
	Subscription *subscription = OBJECT_OF(Subscription, self, pointVtbl);
	Sink *sink = NULL;
	if (unknown == NULL || cookie == NULL)
	{
		return E_POINTER;
	}
	if (unknown->vtbl->QueryInterface(unknown, &IID_IOPCEventSink, (void **)&sink) < 0)
	{
		return CONNECT_E_CANNOTCONNECT;
	}
	pthread_mutex_lock(&g_lock);
	if (subscription->sink != NULL)
	{
		pthread_mutex_unlock(&g_lock);
		sink->vtbl->Release(sink);
		return CONNECT_E_ADVISELIMIT;
	}
	subscription->sink = sink;
	if (!subscription->workerRunning)
	{
		pthread_t worker;
		pthread_attr_t attributes;
		pthread_attr_init(&attributes);
		pthread_attr_setdetachstate(&attributes, PTHREAD_CREATE_DETACHED);
		SubscriptionAddRef(subscription);
		subscription->workerRunning = pthread_create(&worker, &attributes, Worker, subscription) == 0;
		pthread_attr_destroy(&attributes);
		if (!subscription->workerRunning)
		{
			__sync_sub_and_fetch(&subscription->references, 1);
		}
	}
	pthread_mutex_unlock(&g_lock);
	*cookie = 1;
	return S_OK;
}

static HRESULT PointUnadvise(void *self, ULONG cookie)
{
	Subscription *subscription = OBJECT_OF(Subscription, self, pointVtbl);
	pthread_mutex_lock(&g_lock);
	Sink *sink = cookie == 1 ? subscription->sink : NULL;
	subscription->sink = NULL;
	pthread_cond_broadcast(&g_changed);
	pthread_mutex_unlock(&g_lock);
	if (sink == NULL)
	{
		return CONNECT_E_NOCONNECTION;
	}
	sink->vtbl->Release(sink);
	return S_OK;
}

const void *SubscriptionPointMethods[] =
{
	PointQueryInterface, PointAddRef, PointRelease, NotImplemented, NotImplemented, PointAdvise, PointUnadvise, NotImplemented
};

/* ---- IOPCEventAreaBrowser: the areas are the dotted prefixes of the source ids ---- */

typedef struct
{
	const void *vtbl;
	volatile ULONG references;
	Server *server;
	char *position;
} Browser;

static HRESULT BrowserQueryInterface(Browser *self, const GUID *iid, void **object)
{
	if (!SameGuid(iid, &IID_IUnknown) && !SameGuid(iid, &IID_IOPCEventAreaBrowser))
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

static const char *Below(const char *position, const char *id)
{
	size_t length = strlen(position);
	if (length == 0)
	{
		return id;
	}
	return strncmp(id, position, length) == 0 && id[length] == '.' ? id + length + 1 : NULL;
}

static int IsArea(const char *path)
{
	for (int i = 0; *path != '\0' && i < g_plant.count; i++)
	{
		if (Below(path, g_plant.conditions[i].source) != NULL)
		{
			return 1;
		}
	}
	return *path == '\0';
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
	char *name = path != NULL ? ToUtf8(path) : CopyString("", 0);
	char *target = NULL;
	HRESULT result = E_INVALIDARG;
	LOCK_ALIVE(self->server)
	if (direction == 1 && *self->position != '\0')
	{
		char *dot = strrchr(self->position, '.');
		target = CopyString(self->position, dot != NULL ? (size_t)(dot - self->position) : 0);
	}
	else if ((direction == 2 || direction == 3) && name != NULL)
	{
		target = direction == 2 ? Join(self->position, name) : CopyString(name, strlen(name));
		if (target != NULL && !IsArea(target))
		{
			free(target);
			target = NULL;
		}
	}
	if (target != NULL)
	{
		free(self->position);
		self->position = target;
		result = S_OK;
	}
	pthread_mutex_unlock(&g_lock);
	free(name);
	return result;
}

/* Areas (1) are the next segments below the position that have a source under them; sources (2)
   are the sources directly in the area. The criteria is a wildcard pattern. */
static HRESULT BrowserBrowseOPCAreas(Browser *self, int32_t type, const WCHAR *criteria, Unknown **enumerator)
{
	char *pattern = criteria != NULL ? ToUtf8(criteria) : NULL;
	*enumerator = NULL;
	if (type != 1 && type != 2)
	{
		free(pattern);
		return E_INVALIDARG;
	}
	LOCK_ALIVE(self->server)
	char **names = CopyNames(g_plant.count);
	int count = 0;
	for (int i = 0; names != NULL && i < g_plant.count; i++)
	{
		const char *rest = Below(self->position, g_plant.conditions[i].source);
		const char *dot = rest != NULL ? strchr(rest, '.') : NULL;
		if (rest == NULL || (type == 1) != (dot != NULL))
		{
			continue;
		}
		char *name = CopyString(rest, dot != NULL ? (size_t)(dot - rest) : strlen(rest));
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
	FreeNames(names, count);
	free(pattern);
	return *enumerator != NULL ? (count > 0 ? S_OK : S_FALSE) : E_OUTOFMEMORY;
}

static HRESULT QualifiedName(Browser *self, const WCHAR *name, WCHAR **qualified, int area)
{
	char *text = ToUtf8(name);
	HRESULT result = E_INVALIDARG;
	*qualified = NULL;
	LOCK_ALIVE(self->server)
	char *full = text != NULL ? Join(self->position, text) : NULL;
	if (full != NULL && (area ? *full != '\0' && IsArea(full) : HasSource(full)))
	{
		*qualified = ToWideText(full, 0);
		result = S_OK;
	}
	pthread_mutex_unlock(&g_lock);
	free(text);
	free(full);
	return result;
}

static HRESULT BrowserGetQualifiedAreaName(Browser *self, const WCHAR *name, WCHAR **qualified)
{
	return QualifiedName(self, name, qualified, 1);
}

static HRESULT BrowserGetQualifiedSourceName(Browser *self, const WCHAR *name, WCHAR **qualified)
{
	return QualifiedName(self, name, qualified, 0);
}

static const void *BrowserMethods[] =
{
	BrowserQueryInterface, BrowserAddRef, BrowserRelease, BrowserChangeBrowsePosition, BrowserBrowseOPCAreas,
	BrowserGetQualifiedAreaName, BrowserGetQualifiedSourceName
};

static HRESULT CreateAreaBrowser(Server *server, void **object)
{
	Browser *browser = calloc(1, sizeof(Browser));
	if (browser == NULL || (browser->position = CopyString("", 0)) == NULL)
	{
		free(browser);
		return E_OUTOFMEMORY;
	}
	browser->vtbl = BrowserMethods;
	browser->references = 1;
	browser->server = server;
	ServerAddRef(server);
	*object = browser;
	return S_OK;
}

/* Called by CoCreateInstance for a CLSID listed under the AE category; vendor is its user type. */
HRESULT OPCAECreateServer(const char *vendor, void *outer, const GUID *iid, void **object)
{
	if (outer != NULL)
	{
		return CLASS_E_NOAGGREGATION;
	}
	pthread_mutex_lock(&g_lock);
	if (!Poll())
	{
		pthread_mutex_unlock(&g_lock);
		return CO_E_SERVER_EXEC_FAILURE;
	}
	Server *server = calloc(1, sizeof(Server));
	if (server == NULL)
	{
		pthread_mutex_unlock(&g_lock);
		return E_OUTOFMEMORY;
	}
	server->serverVtbl = ServerMethods;
	server->references = 1;
	server->generation = g_plant.generation;
	server->vendor = CopyString(vendor, strlen(vendor));
	pthread_mutex_unlock(&g_lock);
	HRESULT result = ServerQueryInterface(server, iid, object);
	ServerRelease(server);
	return result;
}
