/*
 * Stand-in for Windows' Wldp.dll (the code-integrity policy), for running Installer.Core on
 * Linux; not part of the library. Policy settings are off until a test turns them on.
 */
#include <stdint.h>

#define S_OK 0
#define E_OUTOFMEMORY ((int)0x8007000E)
#define MAX_SETTINGS 16
#define MAX_SETTING_LENGTH 64

/* Setting names arrive as UTF-16, from CharSet.Unicode imports. */
static uint16_t setting_names[MAX_SETTINGS][MAX_SETTING_LENGTH];
static int setting_enabled[MAX_SETTINGS];
static int setting_count;
static int query_result = S_OK;

static int find_setting(const uint16_t *setting)
{
	for (int i = 0; i < setting_count; i++) {
		int j = 0;
		while (j < MAX_SETTING_LENGTH - 1 && setting_names[i][j] && setting_names[i][j] == setting[j])
			j++;
		if (setting_names[i][j] == setting[j])
			return i;
	}
	return -1;
}

int WldpQueryPolicySettingEnabled2(const uint16_t *setting, int *enabled)
{
	int index = find_setting(setting);
	*enabled = index >= 0 && setting_enabled[index];
	return query_result;
}

/* Not a Wldp function: lets a test turn a policy setting on or off. */
int SetStandInPolicySetting(const uint16_t *setting, int enabled)
{
	int index = find_setting(setting);
	if (index < 0) {
		int length = 0;
		while (setting[length])
			length++;
		if (setting_count == MAX_SETTINGS || length >= MAX_SETTING_LENGTH)
			return E_OUTOFMEMORY;
		index = setting_count++;
		for (int j = 0; j <= length; j++)
			setting_names[index][j] = setting[j];
	}
	setting_enabled[index] = enabled;
	return S_OK;
}

/* Not a Wldp function: lets a test make each query return the given code. */
void SetStandInQueryResult(int result)
{
	query_result = result;
}
