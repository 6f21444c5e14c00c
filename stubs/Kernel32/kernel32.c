/*
 * Stands in for the profile (ini file) functions of Windows' kernel32.dll that the site P/Invokes:
 * WritePrivateProfileString and GetPrivateProfileString (015 CRMWeb/csv/IniFile.cs, through SchemaIni.cs, which writes the
 * schema.ini of an uploaded CSV file). Mono maps "kernel32" here with the dllmap of mivilio.CRM.Web.dll.config (beside it).
 * The text driver (stubs/TextDriver) reads that schema.ini through GetPrivateProfileString too.
 * As on Windows: sections and keys match without regard to case, a new key goes at the end of its section, a new section at
 * the end of the file, lines end in CRLF, a value is read without the blanks around it and returned cut to the buffer.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

static char *read_all(const char *path)
{
	FILE *f = fopen(path, "rb");
	long n;
	char *text;
	if (!f)
		return NULL;
	fseek(f, 0, SEEK_END);
	n = ftell(f);
	fseek(f, 0, SEEK_SET);
	text = malloc(n + 1);
	n = (long)fread(text, 1, n, f);
	text[n] = 0;
	fclose(f);
	return text;
}

/* the line from *p to its end, without the blanks around it; *p moves to the next line */
static char *next_line(char **p, char **start)
{
	char *s = *p, *e;
	*start = s;
	e = s + strcspn(s, "\n");
	*p = *e ? e + 1 : e;
	while (s < e && isspace((unsigned char)*s))
		s++;
	while (e > s && isspace((unsigned char)e[-1]))
		e--;
	*e = 0;
	return s;
}

/* whether line is "[section]" */
static int is_section(const char *line, const char *section)
{
	size_t n = strlen(section);
	return line[0] == '[' && strncasecmp(line + 1, section, n) == 0 && line[n + 1] == ']' && line[n + 2] == 0;
}

/* whether line is "key=..."; *value is set past the '=' and its blanks */
static int is_key(char *line, const char *key, char **value)
{
	char *eq = strchr(line, '='), *e;
	if (!eq || line[0] == '[' || line[0] == ';')
		return 0;
	for (e = eq; e > line && isspace((unsigned char)e[-1]); e--)
		;
	if ((size_t)(e - line) != strlen(key) || strncasecmp(line, key, e - line) != 0)
		return 0;
	for (*value = eq + 1; isspace((unsigned char)**value); (*value)++)
		;
	return 1;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *buf, int size, const char *path)
{
	char *text = read_all(path), *p, *start, *line, *value;
	const char *found = def ? def : "";
	int in_section = 0;
	if (text)
		for (p = text; *p;)
		{
			line = next_line(&p, &start);
			if (line[0] == '[')
				in_section = is_section(line, section);
			else if (in_section && is_key(line, key, &value))
			{
				found = value;
				break;
			}
		}
	if (size > 0)
	{
		strncpy(buf, found, size - 1);
		buf[size - 1] = 0;
	}
	free(text);
	return size > 0 ? (int)strlen(buf) : 0;
}

long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *path)
{
	char *text = read_all(path), *copy, *p, *start, *line, *old, *insert = NULL, *skip = NULL;
	int in_section = 0;
	FILE *f;
	if (!text)
		text = calloc(1, 1);
	/* find the key's line (replaced) or the end of the section's last entry (the key goes after it) */
	copy = strdup(text);
	for (p = copy; *p;)
	{
		line = next_line(&p, &start);
		if (line[0] == '[')
		{
			if (in_section)
				break;
			in_section = is_section(line, section);
			if (in_section)
				insert = text + (p - copy);
		}
		else if (in_section && is_key(line, key, &old))
		{
			insert = text + (start - copy);
			skip = text + (p - copy);
			break;
		}
		else if (in_section && line[0])
			insert = text + (p - copy);
	}
	free(copy);
	f = fopen(path, "wb");
	if (!f)
	{
		free(text);
		return 0;
	}
	if (!insert)
	{
		/* a new section at the end */
		fputs(text, f);
		if (text[0] && text[strlen(text) - 1] != '\n')
			fputs("\r\n", f);
		fprintf(f, "[%s]\r\n%s=%s\r\n", section, key, value);
	}
	else
	{
		fwrite(text, 1, insert - text, f);
		if (insert > text && insert[-1] != '\n')
			fputs("\r\n", f);
		fprintf(f, "%s=%s\r\n", key, value);
		fputs(skip ? skip : insert, f);
	}
	fclose(f);
	free(text);
	return 1;
}
