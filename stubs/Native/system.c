/* Stand-in for the iOS system libraries libSystem, libc and libobjc that the Insights core calls: plain answers drawn from this machine. */
#include <stdio.h>
#include <string.h>
#include <unistd.h>
#include <sys/times.h>

static const char machine[] = "iPhone10,4";

int sysctlbyname(const char *name, void *oldp, size_t *oldlenp, void *newp, size_t newlen)
{
	if (strcmp(name, "hw.machine") != 0 || oldlenp == NULL)
		return -1;
	if (oldp != NULL) {
		if (*oldlenp < sizeof machine)
			return -1;
		memcpy(oldp, machine, sizeof machine);
	}
	*oldlenp = sizeof machine;
	return 0;
}

/* Same field order and sizes as MemoryHelper.task_basic_info and vm_statistics in the core. */
struct task_basic_info {
	int suspend_count;
	int virtual_size;
	int resident_size;
	long long user_time;
	long long system_time;
	int policy;
};

struct vm_statistics {
	int free_count, active_count, inactive_count, wire_count, zero_fill_count, reactivations;
	int pageins, pageouts, faults, cow_faults, lookups, hits;
};

int mach_task_self(void)
{
	return 1;
}

int mach_host_self(void)
{
	return 2;
}

int host_page_size(int host, int *page_size)
{
	*page_size = (int)sysconf(_SC_PAGESIZE);
	return 0;
}

int task_info(int task, int flavor, struct task_basic_info *info, int *count)
{
	long pages = sysconf(_SC_PAGESIZE), size = 0, resident = 0;
	struct tms t;
	FILE *f = fopen("/proc/self/statm", "r");
	if (f == NULL)
		return 5;
	if (fscanf(f, "%ld %ld", &size, &resident) != 2)
		size = resident = 0;
	fclose(f);
	memset(info, 0, sizeof *info);
	info->virtual_size = (int)(size * pages);
	info->resident_size = (int)(resident * pages);
	times(&t);
	info->user_time = t.tms_utime / sysconf(_SC_CLK_TCK);
	info->system_time = t.tms_stime / sysconf(_SC_CLK_TCK);
	return 0;
}

static int meminfo_pages(const char *key)
{
	char line[256];
	long kb = 0;
	size_t n = strlen(key);
	FILE *f = fopen("/proc/meminfo", "r");
	if (f == NULL)
		return 0;
	while (fgets(line, sizeof line, f))
		if (strncmp(line, key, n) == 0 && line[n] == ':')
			sscanf(line + n + 1, "%ld", &kb);
	fclose(f);
	return (int)(kb * 1024 / sysconf(_SC_PAGESIZE));
}

int host_statistics(int host, int flavor, struct vm_statistics *info, int *count)
{
	memset(info, 0, sizeof *info);
	info->free_count = meminfo_pages("MemFree");
	info->active_count = meminfo_pages("Active");
	info->inactive_count = meminfo_pages("Inactive");
	info->wire_count = meminfo_pages("Unevictable") + meminfo_pages("Shmem");
	*count = 12;
	return 0;
}

/* The system log is empty. */
void *asl_new(int type) { return NULL; }
void *asl_search(void *client, void *query) { return NULL; }
void *asl_key(void *msg, int i) { return NULL; }
void *asl_get(void *msg, const char *key) { return NULL; }
void asl_free(void *o) { }
void *aslresponse_next(void *response) { return NULL; }
void *aslresponse_free(void *response) { return NULL; }
int asl_set_query(void *msg, const char *key, const char *value, int op) { return 0; }

/* Signal handlers stay as the runtime set them. */
int sigaction(int sig, void *action, void *old_action) { return 0; }

long class_getInstanceMethod(long cls, long selector) { return 0; }
long method_getImplementation(long method) { return 0; }
long imp_implementationWithBlock(void *block) { return 0; }
void method_setImplementation(long method, long imp) { }
