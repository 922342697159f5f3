/*
 * netapi.c - stand-in for the Windows DLLs netapi32.dll and mpr.dll on Linux/mono.
 *
 * Only the calls App.Data.ShareHelper and NameResolver make through DllImport:
 *   netapi32: NetApiBufferFree, NetServerGetInfo (level 101), NetGetJoinInformation,
 *             NetLocalGroupGetMembers (level 2), NetUserGetLocalGroups (level 0),
 *             NetShareEnum (level 1), NetShareGetInfo (levels 1, 2, 502)
 *   mpr:      WNetGetConnection
 * mono loads this library instead of the DLLs through the <dllmap> entries of
 * SecureArchiver.exe.config. It answers for this machine only (another server name gets
 * ERROR_BAD_NETPATH, as Windows gives for an unreachable host):
 *   - host name and version from gethostname()/uname(), a workstation+server type;
 *   - local groups and their members from /etc/group, a user's primary group from /etc/passwd
 *     (getgrnam/getpwnam); accounts carry Samba's Unix SIDs S-1-22-1-uid / S-1-22-2-gid;
 *   - join state, workgroup, server string and the shares (path, comment, permissions) from a
 *     Samba-style configuration file: $NETAPI_SMB_CONF, or else smb.conf beside this library
 *     (the build copies stubs/netapi/smb.conf there);
 *   - no drive letter is mapped to a network share, so WNetGetConnection says not connected.
 * Strings follow the managed declarations as mono marshals them: CharSet.Auto / LPTStr are
 * UTF-8, LPWStr is UTF-16. Every result is one malloc block (records, then the strings they
 * point at), freed by NetApiBufferFree.
 *
 * Build: gcc -shared -fPIC -O2 -o libnetapi.so stubs/netapi/netapi.c
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <dlfcn.h>
#include <grp.h>
#include <pwd.h>
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/utsname.h>
#include <unistd.h>

#define NERR_Success          0
#define ERROR_NOT_ENOUGH_MEMORY 8
#define ERROR_BAD_NETPATH     53
#define ERROR_INVALID_LEVEL   124
#define ERROR_BAD_DEVICE      1200
#define NERR_GroupNotFound    2220
#define NERR_UserNotFound     2221
#define ERROR_NOT_CONNECTED   2250
#define NERR_NetNameNotFound  2310

#define PLATFORM_ID_NT        500
#define SV_TYPE_WORKSTATION   0x00000001
#define SV_TYPE_SERVER        0x00000002
#define SV_TYPE_DOMAIN_CTRL   0x00000008
#define SV_TYPE_DOMAIN_MEMBER 0x00000100
#define SV_TYPE_SERVER_UNIX   0x00000800
#define NetSetupWorkgroupName 2
#define NetSetupDomainName    3
#define SidTypeUser           1
#define STYPE_DISKTREE        0
#define STYPE_PRINTQ          1
#define SHI_USES_UNLIMITED    0xffffffffu
/* share rights as Windows' share dialog sets them: Full Control, Change, Read */
#define SHARE_FULL            0x001f01ffu
#define SHARE_CHANGE          0x001301bfu
#define SHARE_READ            0x001200a9u

typedef uint16_t wchar16;

/* Records laid out as the managed structs read them (64-bit: pointers 8 bytes). */
typedef struct { uint32_t platform_id; char *name; uint32_t version_major, version_minor, type; char *comment; } SERVER_INFO_101;
typedef struct { void *sid; uint32_t sidusage; wchar16 *domainandname; } LOCALGROUP_MEMBERS_INFO_2;
typedef struct { wchar16 *name; } LOCALGROUP_USERS_INFO_0;
typedef struct { char *netname; uint32_t type; char *remark; } SHARE_INFO_1;	/* ShareInfo1: CharSet.Auto */
typedef struct { wchar16 *netname; uint32_t type; wchar16 *remark; uint32_t permissions, max_uses, current_uses;
	wchar16 *path, *passwd; uint32_t reserved; void *security_descriptor; } SHARE_INFO_502;	/* 2 is its head; reserved: the descriptor's length */

/* ---- one block per result: measured with base NULL, then filled ---- */
typedef struct { char *base; size_t used; } block;

static void *take(block *b, size_t n)
{
	size_t at = (b->used + 7) & ~(size_t)7;
	b->used = at + n;
	return b->base ? b->base + at : NULL;
}

static char *put_a(block *b, const char *s)
{
	char *p = take(b, strlen(s) + 1);
	if (p) strcpy(p, s);
	return p;
}

/* UTF-8 -> UTF-16; returns the units written (without the NUL); out may be NULL to count */
static size_t to_w(const char *s, wchar16 *out)
{
	const unsigned char *u = (const unsigned char *)s;
	size_t n = 0;
	while (*u) {
		uint32_t c = *u++;
		int more = c >= 0xf0 ? 3 : c >= 0xe0 ? 2 : c >= 0xc0 ? 1 : 0;
		if (more) c &= 0x3f >> more;
		for (; more && (*u & 0xc0) == 0x80; more--) c = (c << 6) | (*u++ & 0x3f);
		if (c >= 0x10000) {
			if (out) { out[n] = 0xd800 | ((c - 0x10000) >> 10); out[n + 1] = 0xdc00 | (c & 0x3ff); }
			n += 2;
		} else {
			if (out) out[n] = c;
			n++;
		}
	}
	if (out) out[n] = 0;
	return n;
}

static wchar16 *put_w(block *b, const char *s)
{
	wchar16 *p = take(b, (to_w(s, NULL) + 1) * sizeof(wchar16));
	if (p) to_w(s, p);
	return p;
}

/* UTF-16 argument -> UTF-8 into out (NULL gives "") */
static char *from_w(const wchar16 *w, char *out, size_t size)
{
	size_t n = 0;
	for (; w && *w; w++) {
		uint32_t c = *w;
		if (c >= 0xd800 && c < 0xdc00 && w[1] >= 0xdc00 && w[1] < 0xe000) c = 0x10000 + ((c - 0xd800) << 10) + (*++w - 0xdc00);
		int len = c < 0x80 ? 1 : c < 0x800 ? 2 : c < 0x10000 ? 3 : 4;
		if (n + len >= size) break;
		if (len == 1) { out[n++] = c; continue; }
		out[n++] = (char)((0xf00 >> len) | (c >> (6 * (len - 1))));
		for (int i = len - 2; i >= 0; i--) out[n++] = 0x80 | ((c >> (6 * i)) & 0x3f);
	}
	out[n] = 0;
	return out;
}

/* ---- the Samba-style configuration file ---- */
static void conf_path(char *out, size_t size)
{
	const char *env = getenv("NETAPI_SMB_CONF");
	Dl_info info;
	if (env && *env) {
		snprintf(out, size, "%s", env);
	} else if (dladdr((void *)conf_path, &info) && info.dli_fname && strrchr(info.dli_fname, '/')) {
		snprintf(out, size, "%.*s/smb.conf", (int)(strrchr(info.dli_fname, '/') - info.dli_fname), info.dli_fname);
	} else {
		snprintf(out, size, "smb.conf");
	}
}

static char *trim(char *s)
{
	char *e;
	while (isspace((unsigned char)*s)) s++;
	for (e = s + strlen(s); e > s && isspace((unsigned char)e[-1]); ) *--e = 0;
	return s;
}

/* Samba compares parameter names without case and spaces: "read only" == "readonly" */
static int same_key(const char *a, const char *b)
{
	for (;; a++, b++) {
		while (*a == ' ') a++;
		while (*b == ' ') b++;
		if (tolower((unsigned char)*a) != tolower((unsigned char)*b)) return 0;
		if (!*a) return 1;
	}
}

/* Walks the file: visit(section, NULL, NULL) at each [section], visit(section, key, value) per
 * parameter. A file that cannot be read has no sections. */
static void conf_walk(void (*visit)(const char *, const char *, const char *, void *), void *ctx)
{
	char path[1024], line[2048], section[256] = "global";
	FILE *f;
	conf_path(path, sizeof path);
	if (!(f = fopen(path, "r"))) return;
	while (fgets(line, sizeof line, f)) {
		char *s = trim(line), *eq;
		if (*s == '#' || *s == ';' || !*s) continue;
		if (*s == '[' && strchr(s, ']')) {
			*strchr(s, ']') = 0;
			snprintf(section, sizeof section, "%s", trim(s + 1));
			visit(section, NULL, NULL, ctx);
		} else if ((eq = strchr(s, '='))) {
			*eq = 0;
			visit(section, trim(s), trim(eq + 1), ctx);
		}
	}
	fclose(f);
}

struct lookup { const char *section, *key; char *out; size_t size; int found; };

static void lookup_visit(const char *section, const char *key, const char *value, void *ctx)
{
	struct lookup *l = ctx;
	if (!strcasecmp(section, l->section) && !key) l->found = 1;	/* the section exists */
	if (!key && !strcasecmp(section, l->section) && !l->key) snprintf(l->out, l->size, "%s", section);
	if (key && l->key && !strcasecmp(section, l->section) && same_key(key, l->key)) snprintf(l->out, l->size, "%s", value);
}

/* The value of key in section (the last one given), or def */
static void conf_get(const char *section, const char *key, const char *def, char *out, size_t size)
{
	struct lookup l = { section, key, out, size, 0 };
	snprintf(out, size, "%s", def);
	conf_walk(lookup_visit, &l);
}

static int conf_bool(const char *section, const char *key, int def)
{
	char v[16];
	conf_get(section, key, def ? "yes" : "no", v, sizeof v);
	return !strcasecmp(v, "yes") || !strcasecmp(v, "true") || !strcasecmp(v, "on") || !strcmp(v, "1");
}

/* a share: a section other than [global] that is not "available = no"; its name as written
 * there goes to out when given */
static int share_exists(const char *name, char *out, size_t size)
{
	char v[256];
	struct lookup l = { name, NULL, out ? out : v, out ? size : sizeof v, 0 };
	conf_walk(lookup_visit, &l);
	return strcasecmp(name, "global") && l.found && conf_bool(name, "available", 1);
}

/* ---- this machine ---- */
static void host_name(char *out, size_t size)
{
	char host[256] = "";
	gethostname(host, sizeof host - 1);
	host[strcspn(host, ".")] = 0;
	conf_get("global", "netbios name", host, out, size);
	for (char *p = out; *p; p++) *p = toupper((unsigned char)*p);
}

/* NULL, "", this host's names or loopback, with or without a leading \\ */
static int is_local(const char *server)
{
	char host[256] = "", netbios[256];
	if (!server || !*server) return 1;
	if (!strncmp(server, "\\\\", 2)) server += 2;
	gethostname(host, sizeof host - 1);
	host_name(netbios, sizeof netbios);
	return !strcasecmp(server, host) || (!strncasecmp(server, host, strcspn(host, ".")) && !server[strcspn(host, ".")])
		|| !strcasecmp(server, netbios) || !strcasecmp(server, "localhost") || !strcmp(server, "127.0.0.1");
}

static int domain_member(void)
{
	char security[32], role[64];
	conf_get("global", "security", "user", security, sizeof security);
	conf_get("global", "server role", "", role, sizeof role);
	return !strcasecmp(security, "ads") || !strcasecmp(security, "domain") || strstr(role, "domain controller");
}

/* ---- netapi32 ---- */
int NetApiBufferFree(void *buffer)
{
	free(buffer);
	return NERR_Success;
}

static void fill_server_info(block *b, const char *name, const char *comment)
{
	SERVER_INFO_101 *r = take(b, sizeof *r);
	char role[64];
	struct utsname u;
	char *name_at = put_a(b, name), *comment_at = put_a(b, comment);
	if (!r) return;
	uname(&u);
	conf_get("global", "server role", "", role, sizeof role);
	r->platform_id = PLATFORM_ID_NT;
	r->name = name_at;
	sscanf(u.release, "%u.%u", &r->version_major, &r->version_minor);
	r->type = SV_TYPE_WORKSTATION | SV_TYPE_SERVER | SV_TYPE_SERVER_UNIX
		| (strstr(role, "domain controller") ? SV_TYPE_DOMAIN_CTRL : domain_member() ? SV_TYPE_DOMAIN_MEMBER : 0);
	r->comment = comment_at;
}

int NetServerGetInfo(const char *servername, int level, void **bufptr)
{
	char name[256], comment[256];
	block b = { NULL, 0 };
	*bufptr = NULL;
	if (!is_local(servername)) return ERROR_BAD_NETPATH;
	if (level != 101) return ERROR_INVALID_LEVEL;
	host_name(name, sizeof name);
	conf_get("global", "server string", "", comment, sizeof comment);
	fill_server_info(&b, name, comment);
	if (!(b.base = malloc(b.used))) return ERROR_NOT_ENOUGH_MEMORY;
	b.used = 0;
	fill_server_info(&b, name, comment);
	*bufptr = b.base;
	return NERR_Success;
}

int NetGetJoinInformation(const char *server, char **namebuffer, int *buffertype)
{
	char workgroup[256];
	*namebuffer = NULL;
	if (!is_local(server)) return ERROR_BAD_NETPATH;
	conf_get("global", "workgroup", "WORKGROUP", workgroup, sizeof workgroup);
	for (char *p = workgroup; *p; p++) *p = toupper((unsigned char)*p);
	if (!(*namebuffer = strdup(workgroup))) return ERROR_NOT_ENOUGH_MEMORY;
	*buffertype = domain_member() ? NetSetupDomainName : NetSetupWorkgroupName;
	return NERR_Success;
}

/* Samba's SID for a Unix account: S-1-22-1-uid (user) or S-1-22-2-gid (group) */
static uint8_t *put_unix_sid(uint8_t *p, int group, uint32_t id)
{
	static const uint8_t head[8] = { 1, 2, 0, 0, 0, 0, 0, 22 };
	uint32_t sub[2] = { group ? 2 : 1, id };
	if (p) { memcpy(p, head, 8); memcpy(p + 8, sub, 8); }	/* sub-authorities little-endian */
	return p;
}

/* members: the group's list in /etc/group, then the users whose primary group it is */
static int fill_members(block *b, const struct group *g, const char *host)
{
	char **names = g->gr_mem;
	struct passwd *pw;
	char full[512];
	int count = 0, n, total = 0;
	for (n = 0; names[n]; n++) total++;
	setpwent();
	while ((pw = getpwent())) total += pw->pw_gid == g->gr_gid;
	LOCALGROUP_MEMBERS_INFO_2 *r = take(b, total * sizeof *r);
	for (n = 0; names[n]; n++) {
		if (!(pw = getpwnam(names[n]))) continue;
		snprintf(full, sizeof full, "%s\\%s", host, names[n]);
		if (r) { r[count].sidusage = SidTypeUser; r[count].domainandname = put_w(b, full); }
		else put_w(b, full);
		uint8_t *sid = put_unix_sid(take(b, 16), 0, pw->pw_uid);
		if (r) r[count].sid = sid;
		count++;
	}
	setpwent();
	while ((pw = getpwent()) && count < total) {
		int listed = 0;
		if (pw->pw_gid != g->gr_gid) continue;
		for (n = 0; names[n]; n++) listed |= !strcmp(names[n], pw->pw_name);
		if (listed) continue;
		snprintf(full, sizeof full, "%s\\%s", host, pw->pw_name);
		if (r) { r[count].sidusage = SidTypeUser; r[count].domainandname = put_w(b, full); }
		else put_w(b, full);
		uint8_t *sid = put_unix_sid(take(b, 16), 0, pw->pw_uid);
		if (r) r[count].sid = sid;
		count++;
	}
	endpwent();
	return count;
}

int NetLocalGroupGetMembers(const wchar16 *servername, const wchar16 *localgroupname, int level, void **bufptr,
	int prefmaxlen, int *entriesread, int *totalentries, int *resume_handle)
{
	char server[256], name[256], host[256];
	struct group *g;
	block b = { NULL, 0 };
	*bufptr = NULL;
	*entriesread = *totalentries = 0;
	if (!is_local(from_w(servername, server, sizeof server))) return ERROR_BAD_NETPATH;
	if (level != 2) return ERROR_INVALID_LEVEL;
	if (!(g = getgrnam(from_w(localgroupname, name, sizeof name)))) return NERR_GroupNotFound;
	host_name(host, sizeof host);
	fill_members(&b, g, host);
	if (!(b.base = malloc(b.used))) return ERROR_NOT_ENOUGH_MEMORY;
	b.used = 0;
	*entriesread = *totalentries = fill_members(&b, g, host);
	*bufptr = b.base;
	return NERR_Success;
}

static void fill_groups(block *b, const gid_t *gids, int count)
{
	LOCALGROUP_USERS_INFO_0 *r = take(b, count * sizeof *r);
	for (int i = 0; i < count; i++) {
		struct group *g = getgrgid(gids[i]);
		char id[16];
		snprintf(id, sizeof id, "%u", (unsigned)gids[i]);
		wchar16 *name = put_w(b, g ? g->gr_name : id);
		if (r) r[i].name = name;
	}
}

int NetUserGetLocalGroups(const wchar16 *servername, const wchar16 *username, int level, int flags, void **bufptr,
	int prefmaxlen, int *entriesread, int *totalentries)
{
	char server[256], name[256];
	const char *user;
	struct passwd *pw;
	gid_t gids[256];
	int count = 256;
	block b = { NULL, 0 };
	*bufptr = NULL;
	*entriesread = *totalentries = 0;
	if (!is_local(from_w(servername, server, sizeof server))) return ERROR_BAD_NETPATH;
	if (level != 0) return ERROR_INVALID_LEVEL;
	user = strrchr(from_w(username, name, sizeof name), '\\') ? strrchr(name, '\\') + 1 : name;	/* HOST\user */
	if (!(pw = getpwnam(user))) return NERR_UserNotFound;
	getgrouplist(user, pw->pw_gid, gids, &count);	/* the primary group comes first */
	if (count > 256) count = 256;
	fill_groups(&b, gids, count);
	if (!(b.base = malloc(b.used))) return ERROR_NOT_ENOUGH_MEMORY;
	b.used = 0;
	fill_groups(&b, gids, count);
	*entriesread = *totalentries = count;
	*bufptr = b.base;
	return NERR_Success;
}

/* ---- shares ---- */
static uint32_t share_type(const char *share)
{
	return conf_bool(share, "printable", conf_bool(share, "print ok", 0)) ? STYPE_PRINTQ : STYPE_DISKTREE;
}

struct share_list { char names[256][128]; int count; };

static void list_visit(const char *section, const char *key, const char *value, void *ctx)
{
	struct share_list *l = ctx;
	if (!key && l->count < 256) snprintf(l->names[l->count++], sizeof l->names[0], "%s", section);
}

static void fill_share_list(block *b, struct share_list *l, int count)
{
	SHARE_INFO_1 *r = take(b, count * sizeof *r);
	char comment[256];
	for (int i = 0, n = 0; i < l->count; i++) {
		if (!share_exists(l->names[i], NULL, 0) || !conf_bool(l->names[i], "browseable", conf_bool(l->names[i], "browsable", 1))) continue;
		conf_get(l->names[i], "comment", "", comment, sizeof comment);
		char *name = put_a(b, l->names[i]), *remark = put_a(b, comment);
		if (r) { r[n].netname = name; r[n].type = share_type(l->names[i]); r[n].remark = remark; }
		n++;
	}
}

int NetShareEnum(const char *servername, int level, void **bufptr, uint32_t prefmaxlen,
	int *entriesread, int *totalentries, int *resume_handle)
{
	struct share_list l;
	int count = 0;
	block b = { NULL, 0 };
	*bufptr = NULL;
	*entriesread = *totalentries = 0;
	if (!is_local(servername)) return ERROR_BAD_NETPATH;
	if (level != 1) return ERROR_INVALID_LEVEL;
	l.count = 0;
	conf_walk(list_visit, &l);
	for (int i = 0; i < l.count; i++)
		count += share_exists(l.names[i], NULL, 0) && conf_bool(l.names[i], "browseable", conf_bool(l.names[i], "browsable", 1));
	if (!count) return NERR_Success;
	fill_share_list(&b, &l, count);
	if (!(b.base = malloc(b.used))) return ERROR_NOT_ENOUGH_MEMORY;
	b.used = 0;
	fill_share_list(&b, &l, count);
	*entriesread = *totalentries = count;
	*bufptr = b.base;
	return NERR_Success;
}

/* One ACE per resolvable name of a Samba user list ("root, @staff"): names are users, or
 * groups with a leading @ + &, or groups when no such user exists. Returns the bytes. */
static size_t put_aces(uint8_t *p, const char *list, uint8_t type, uint32_t mask, int *count)
{
	char copy[1024], *name, *save;
	size_t size = 0;
	snprintf(copy, sizeof copy, "%s", list);
	for (name = strtok_r(copy, " ,\t\"", &save); name; name = strtok_r(NULL, " ,\t\"", &save)) {
		struct passwd *pw = strchr("@+&", *name) ? NULL : getpwnam(name);
		struct group *g = pw ? NULL : getgrnam(name + strspn(name, "@+&"));
		if (!pw && !g) continue;
		if (p) {
			uint8_t *ace = p + size;
			ace[0] = type; ace[1] = 0; ace[2] = 24; ace[3] = 0;	/* header: type, flags, size 8+16 */
			memcpy(ace + 4, &mask, 4);
			put_unix_sid(ace + 8, !pw, pw ? pw->pw_uid : g->gr_gid);
		}
		size += 24;
		(*count)++;
	}
	return size;
}

/* The share's permissions as a self-relative security descriptor with a DACL (no owner/group):
 * "invalid users" denied, "write list" Change, "read list" Read, and "valid users" (Everyone
 * when not given) Read or Change as the share is "read only" or not. */
static size_t make_sd(const char *share, uint8_t *p)
{
	static const uint8_t everyone[20] = { 0, 0, 20, 0, 0, 0, 0, 0, 1, 1, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0 };
	char list[1024];
	uint8_t *acl = p ? p + 20 : NULL;
	size_t size = 8;	/* ACL header */
	int count = 0;
	uint32_t mask = conf_bool(share, "read only", !conf_bool(share, "writable", conf_bool(share, "writeable", 0)))
		? SHARE_READ : SHARE_CHANGE;
	conf_get(share, "invalid users", "", list, sizeof list);
	size += put_aces(acl ? acl + size : NULL, list, 1, SHARE_FULL, &count);	/* ACCESS_DENIED_ACE_TYPE */
	conf_get(share, "write list", "", list, sizeof list);
	size += put_aces(acl ? acl + size : NULL, list, 0, SHARE_CHANGE, &count);	/* ACCESS_ALLOWED_ACE_TYPE */
	conf_get(share, "read list", "", list, sizeof list);
	size += put_aces(acl ? acl + size : NULL, list, 0, SHARE_READ, &count);
	conf_get(share, "valid users", "", list, sizeof list);
	if (*list) {
		size += put_aces(acl ? acl + size : NULL, list, 0, mask, &count);
	} else {
		if (acl) { memcpy(acl + size, everyone, 20); memcpy(acl + size + 4, &mask, 4); }	/* S-1-1-0 */
		size += 20;
		count++;
	}
	if (p) {
		uint16_t control = 0x8004, aclsize = size, acecount = count;	/* SE_SELF_RELATIVE | SE_DACL_PRESENT */
		uint32_t dacl = 20;
		memset(p, 0, 20);
		p[0] = 1;
		memcpy(p + 2, &control, 2);
		memcpy(p + 16, &dacl, 4);
		acl[0] = 2; acl[1] = 0; memcpy(acl + 2, &aclsize, 2); memcpy(acl + 4, &acecount, 2); acl[6] = acl[7] = 0;
	}
	return 20 + size;
}

static void fill_share(block *b, const char *share, int level)
{
	char comment[256], path[1024], max[16];
	conf_get(share, "comment", "", comment, sizeof comment);
	if (level == 1) {	/* ShareInfo1 is CharSet.Auto: UTF-8 */
		SHARE_INFO_1 *r = take(b, sizeof *r);
		char *name = put_a(b, share), *remark = put_a(b, comment);
		if (r) { r->netname = name; r->type = share_type(share); r->remark = remark; }
		return;
	}
	/* ShareInfo2 and ShareInfo502 are LPWStr: UTF-16 */
	SHARE_INFO_502 *r = take(b, level == 2 ? offsetof(SHARE_INFO_502, reserved) : sizeof *r);
	conf_get(share, "path", "", path, sizeof path);
	conf_get(share, "max connections", "0", max, sizeof max);
	wchar16 *name = put_w(b, share), *remark = put_w(b, comment), *path_at = put_w(b, path);
	size_t sd_size = level == 502 ? make_sd(share, NULL) : 0;
	uint8_t *sd = sd_size ? take(b, sd_size) : NULL;
	if (!r) return;
	r->netname = name;
	r->type = share_type(share);
	r->remark = remark;
	r->permissions = 0;	/* ignored with user-level security */
	r->max_uses = atoi(max) > 0 ? (uint32_t)atoi(max) : SHI_USES_UNLIMITED;
	r->current_uses = 0;
	r->path = path_at;
	r->passwd = NULL;
	if (level == 502) {
		r->reserved = sd_size;
		r->security_descriptor = sd;
		make_sd(share, sd);
	}
}

int NetShareGetInfo(const wchar16 *servername, const wchar16 *netname, int level, void **bufptr)
{
	char server[256], name[256], share[256];
	block b = { NULL, 0 };
	*bufptr = NULL;
	if (!is_local(from_w(servername, server, sizeof server))) return ERROR_BAD_NETPATH;
	if (level != 1 && level != 2 && level != 502) return ERROR_INVALID_LEVEL;
	if (!share_exists(from_w(netname, name, sizeof name), share, sizeof share)) return NERR_NetNameNotFound;
	fill_share(&b, share, level);
	if (!(b.base = malloc(b.used))) return ERROR_NOT_ENOUGH_MEMORY;
	b.used = 0;
	fill_share(&b, share, level);
	*bufptr = b.base;
	return NERR_Success;
}

/* ---- mpr ---- */
int WNetGetConnection(const char *localname, char *remotename, int *length)
{
	/* a drive such as "X:" exists but none is redirected to a network share here */
	if (localname && isalpha((unsigned char)localname[0]) && localname[1] == ':' && !localname[2])
		return ERROR_NOT_CONNECTED;
	return ERROR_BAD_DEVICE;
}
