/*
 * Stands in for Microsoft's ODBC text driver, "Microsoft Text Driver (*.txt; *.csv)", which the CSV import reads an uploaded
 * file through (015 CRMWeb/csv/OdbcCSVReader.cs: an OdbcDataAdapter with "Driver={Microsoft Text Driver (*.txt; *.csv)};
 * DBQ=<folder>;..." and "Select [top N] * from [<file>]"). An ODBC driver for unixODBC, registered under that name in the
 * odbcinst.ini that build/start.sh writes (ODBCSYSINI). It does what System.Data.Odbc (Mono) calls for OdbcDataAdapter.Fill:
 * connect to the DBQ folder, run "select [top n] * from [file]" over the file as the Schema.ini in that folder says
 * (ColNameHeader, Format CSVDelimited / TabDelimited / Delimited(x); quoted values with "" for a quote), describe the columns
 * (named F1, F2, ... without a header line, all of them text: SQL_VARCHAR; an empty value is NULL), fetch, get data as
 * SQL_C_WCHAR (the file read as UTF-8, a byte that is not UTF-8 as Latin-1), diagnostics, close and free. Found by tracing
 * Fill: nothing more is here. The unixODBC driver manager maps the application's wide calls onto these ANSI ones.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>
#include <sql.h>
#include <sqlext.h>

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *buf, int size, const char *path);

/* every handle begins with its diagnostic record */
typedef struct { char state[6]; char msg[512]; int set; } Diag;
typedef struct { Diag d; } Env;
typedef struct { Diag d; char folder[4096]; } Dbc;
typedef struct
{
	Diag d;
	Dbc *dbc;
	char *text;		/* the file's text; cells point into it */
	char **cells;	/* nrows * ncols values, NULL for an empty one */
	char **names;
	int nrows, ncols, row, getcol;
	size_t getoff;
} Stmt;

static SQLRETURN error(void *h, const char *state, const char *msg, const char *arg)
{
	Diag *d = (Diag *)h;
	strcpy(d->state, state);
	snprintf(d->msg, sizeof d->msg, "[mivilio][Text Driver] %s%s", msg, arg ? arg : "");
	d->set = 1;
	return SQL_ERROR;
}

/* each call begins without a diagnostic record */
#define BEGIN(h) (((Diag *)(h))->set = 0)

/* copies a string to an output buffer of len bytes; truncation gives 01004 */
static SQLRETURN put_str(void *h, const char *s, void *buf, SQLLEN len, SQLSMALLINT *outlen)
{
	size_t n = strlen(s);
	if (outlen)
		*outlen = (SQLSMALLINT)n;
	if (buf && len > 0)
	{
		strncpy(buf, s, len - 1);
		((char *)buf)[len - 1] = 0;
	}
	if (buf && (SQLLEN)n >= len)
	{
		if (h)
			error(h, "01004", "String data, right truncated", NULL);
		return SQL_SUCCESS_WITH_INFO;
	}
	return SQL_SUCCESS;
}

static void clear_result(Stmt *s)
{
	free(s->text);
	free(s->cells);
	if (s->names)
		for (int i = 0; i < s->ncols; i++)
			free(s->names[i]);
	free(s->names);
	s->text = NULL;
	s->cells = s->names = NULL;
	s->nrows = s->ncols = 0;
}

/* Splits text into rows of values in place: delim between values, quoted values may hold delim, "" and line ends. */
static char ***parse(char *text, char delim, int *nrows, int **counts)
{
	char ***rows = NULL, *p = text, *out;
	int n = 0;
	*counts = NULL;
	if ((unsigned char)p[0] == 0xEF && (unsigned char)p[1] == 0xBB && (unsigned char)p[2] == 0xBF)
		p += 3;
	while (*p)
	{
		char **values = NULL;
		int count = 0;
		if (*p == '\n' || (*p == '\r' && p[1] == '\n'))
		{
			p += *p == '\r' ? 2 : 1;
			continue;
		}
		for (;;)
		{
			char *value = out = p;
			if (*p == '"')
			{
				for (p++; *p; p++)
				{
					if (*p == '"' && p[1] == '"')
						p++;
					else if (*p == '"')
					{
						p++;
						break;
					}
					*out++ = *p;
				}
				while (*p && *p != delim && *p != '\n')
					*out++ = *p++;
			}
			else
				while (*p && *p != delim && *p != '\n')
					*out++ = *p++;
			if (out > value && out[-1] == '\r' && *p != delim)
				out--;
			values = realloc(values, (count + 1) * sizeof(char *));
			values[count++] = value;
			if (*p != delim)
			{
				if (*p)
					p++;
				*out = 0;
				break;
			}
			p++;
			*out = 0;
		}
		rows = realloc(rows, (n + 1) * sizeof(char **));
		*counts = realloc(*counts, (n + 1) * sizeof(int));
		rows[n] = values;
		(*counts)[n++] = count;
	}
	*nrows = n;
	return rows;
}

/* "select [top n] * from [file]": loads the file as Schema.ini describes it */
static SQLRETURN execute(Stmt *s, const char *sql)
{
	char file[1024], path[4200], ini[4200], value[64], delim = ',', *q = (char *)sql, *e;
	long top = -1, size;
	int header, nrows, *counts, first, i, j;
	char ***rows;
	FILE *f;

	clear_result(s);
	while (isspace((unsigned char)*q))
		q++;
	if (strncasecmp(q, "select", 6) != 0)
		return error(s, "42000", "Syntax error in query: ", sql);
	for (q += 6; isspace((unsigned char)*q); q++)
		;
	if (strncasecmp(q, "top", 3) == 0 && isspace((unsigned char)q[3]))
		top = strtol(q + 3, &q, 10);
	while (isspace((unsigned char)*q))
		q++;
	if (*q != '*')
		return error(s, "42000", "Syntax error in query: ", sql);
	for (q++; isspace((unsigned char)*q); q++)
		;
	if (strncasecmp(q, "from", 4) != 0)
		return error(s, "42000", "Syntax error in query: ", sql);
	for (q += 4; isspace((unsigned char)*q); q++)
		;
	if (*q == '[')
		e = strchr(++q, ']');
	else
		for (e = q; *e && !isspace((unsigned char)*e) && *e != ';'; e++)
			;
	if (!e || e == q || e - q >= (long)sizeof file)
		return error(s, "42000", "Syntax error in query: ", sql);
	memcpy(file, q, e - q);
	file[e - q] = 0;

	/* Schema.ini: [file] ColNameHeader=True|False, Format=CSVDelimited|TabDelimited|Delimited(x) */
	snprintf(ini, sizeof ini, "%s/Schema.ini", s->dbc->folder);
	if (!(f = fopen(ini, "r")))
		snprintf(ini, sizeof ini, "%s/schema.ini", s->dbc->folder);
	else
		fclose(f);
	GetPrivateProfileString(file, "ColNameHeader", "True", value, sizeof value, ini);
	header = strcasecmp(value, "False") != 0;
	GetPrivateProfileString(file, "Format", "CSVDelimited", value, sizeof value, ini);
	if (strcasecmp(value, "TabDelimited") == 0)
		delim = '\t';
	else if (strncasecmp(value, "Delimited(", 10) == 0 && value[10] && value[11] == ')')
		delim = value[10];
	else if (strcasecmp(value, "CSVDelimited") != 0)
		return error(s, "HYC00", "Format not supported: ", value);

	snprintf(path, sizeof path, "%s/%s", s->dbc->folder, file);
	if (!(f = fopen(path, "rb")))
		return error(s, "42S02", "Could not find file: ", path);
	fseek(f, 0, SEEK_END);
	size = ftell(f);
	fseek(f, 0, SEEK_SET);
	s->text = malloc(size + 1);
	s->text[fread(s->text, 1, size, f)] = 0;
	fclose(f);

	rows = parse(s->text, delim, &nrows, &counts);
	first = header && nrows > 0 ? 1 : 0;
	for (i = 0; i < nrows; i++)
		if (!header || i == 0)
			s->ncols = counts[i] > s->ncols ? counts[i] : s->ncols;
	s->nrows = nrows - first;
	if (top >= 0 && s->nrows > top)
		s->nrows = (int)top;
	s->names = calloc(s->ncols, sizeof(char *));
	for (j = 0; j < s->ncols; j++)
	{
		char name[32];
		snprintf(name, sizeof name, "F%d", j + 1);
		s->names[j] = strdup(header && j < counts[0] && rows[0][j][0] ? rows[0][j] : name);
	}
	s->cells = calloc((size_t)s->nrows * s->ncols + 1, sizeof(char *));
	for (i = 0; i < s->nrows; i++)
		for (j = 0; j < s->ncols && j < counts[i + first]; j++)
			if (rows[i + first][j][0])
				s->cells[(size_t)i * s->ncols + j] = rows[i + first][j];
	for (i = 0; i < nrows; i++)
		free(rows[i]);
	free(rows);
	free(counts);
	s->row = -1;
	return SQL_SUCCESS;
}

/* handles */

SQLRETURN SQL_API SQLAllocHandle(SQLSMALLINT type, SQLHANDLE in, SQLHANDLE *out)
{
	if (type == SQL_HANDLE_ENV)
		*out = calloc(1, sizeof(Env));
	else if (type == SQL_HANDLE_DBC)
		*out = calloc(1, sizeof(Dbc));
	else if (type == SQL_HANDLE_STMT)
	{
		Stmt *s = calloc(1, sizeof(Stmt));
		s->dbc = in;
		*out = s;
	}
	else
		return error(in, "HY092", "Handle type not supported", NULL);
	return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLFreeHandle(SQLSMALLINT type, SQLHANDLE h)
{
	if (type == SQL_HANDLE_STMT)
		clear_result(h);
	free(h);
	return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLFreeStmt(SQLHSTMT h, SQLUSMALLINT option)
{
	if (option == SQL_CLOSE)
		clear_result(h);
	return SQL_SUCCESS;
}

/* attributes: taken and ignored; read as 0 */

SQLRETURN SQL_API SQLSetEnvAttr(SQLHENV h, SQLINTEGER attr, SQLPOINTER value, SQLINTEGER len)
{
	return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLSetConnectAttr(SQLHDBC h, SQLINTEGER attr, SQLPOINTER value, SQLINTEGER len)
{
	return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLSetStmtAttr(SQLHSTMT h, SQLINTEGER attr, SQLPOINTER value, SQLINTEGER len)
{
	return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLGetStmtAttr(SQLHSTMT h, SQLINTEGER attr, SQLPOINTER value, SQLINTEGER len, SQLINTEGER *outlen)
{
	if (value)
		*(SQLULEN *)value = 0;
	return SQL_SUCCESS;
}

/* connection */

SQLRETURN SQL_API SQLDriverConnect(SQLHDBC h, SQLHWND hwnd, SQLCHAR *in, SQLSMALLINT inlen, SQLCHAR *out, SQLSMALLINT outmax,
	SQLSMALLINT *outlen, SQLUSMALLINT completion)
{
	Dbc *dbc = h;
	char cs[4096], *p, *e;
	size_t n = inlen == SQL_NTS ? strlen((char *)in) : (size_t)inlen;
	BEGIN(h);
	if (n >= sizeof cs)
		n = sizeof cs - 1;
	memcpy(cs, in, n);
	cs[n] = 0;
	for (p = cs; p && strncasecmp(p, "DBQ=", 4) != 0; p = strchr(p, ';') ? strchr(p, ';') + 1 : NULL)
		while (isspace((unsigned char)*p))
			p++;
	if (!p)
		return error(h, "08001", "No DBQ folder in the connection string", NULL);
	if ((e = strchr(p, ';')))
		*e = 0;
	snprintf(dbc->folder, sizeof dbc->folder, "%s", p + 4);
	return put_str(h, (char *)in, out, outmax, outlen);
}

SQLRETURN SQL_API SQLDisconnect(SQLHDBC h)
{
	return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLGetInfo(SQLHDBC h, SQLUSMALLINT type, SQLPOINTER value, SQLSMALLINT len, SQLSMALLINT *outlen)
{
	BEGIN(h);
	if (type == SQL_DRIVER_ODBC_VER)
		return put_str(h, "03.00", value, len, outlen);
	if (type == SQL_DRIVER_NAME)
		return put_str(h, "libtextdriver.so", value, len, outlen);
	return error(h, "HY096", "Information type not supported", NULL);
}

/* statements */

SQLRETURN SQL_API SQLExecDirect(SQLHSTMT h, SQLCHAR *text, SQLINTEGER len)
{
	char *sql = len == SQL_NTS ? strdup((char *)text) : strndup((char *)text, len);
	SQLRETURN r;
	BEGIN(h);
	r = execute(h, sql);
	free(sql);
	return r;
}

SQLRETURN SQL_API SQLNumResultCols(SQLHSTMT h, SQLSMALLINT *count)
{
	*count = (SQLSMALLINT)((Stmt *)h)->ncols;
	return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLRowCount(SQLHSTMT h, SQLLEN *count)
{
	*count = -1;
	return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLMoreResults(SQLHSTMT h)
{
	return SQL_NO_DATA;
}

SQLRETURN SQL_API SQLColAttribute(SQLHSTMT h, SQLUSMALLINT col, SQLUSMALLINT field, SQLPOINTER text, SQLSMALLINT len,
	SQLSMALLINT *outlen, SQLLEN *number)
{
	Stmt *s = h;
	BEGIN(h);
	if (col < 1 || col > s->ncols)
		return error(h, "07009", "Invalid descriptor index", NULL);
	if (field == SQL_DESC_NAME)
		return put_str(h, s->names[col - 1], text, len, outlen);
	if (field != SQL_DESC_CONCISE_TYPE && field != SQL_DESC_TYPE)
		return error(h, "HY091", "Invalid descriptor field identifier", NULL);
	*number = SQL_VARCHAR;
	return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLFetch(SQLHSTMT h)
{
	Stmt *s = h;
	BEGIN(h);
	if (!s->cells)
		return error(h, "24000", "Invalid cursor state", NULL);
	if (s->row + 1 >= s->nrows)
		return SQL_NO_DATA;
	s->row++;
	s->getcol = 0;
	return SQL_SUCCESS;
}

/* UTF-8 (a byte that is not UTF-8 counts as Latin-1) to UTF-16; returns the number of units */
static size_t to_utf16(const unsigned char *p, SQLWCHAR *out)
{
	size_t n = 0;
	while (*p)
	{
		unsigned long c = *p;
		int more = c >= 0xF0 && c < 0xF5 ? 3 : c >= 0xE0 ? 2 : c >= 0xC2 && c < 0xE0 ? 1 : 0, i;
		if (c >= 0xF5)
			more = 0;
		for (i = 1; i <= more; i++)
			if ((p[i] & 0xC0) != 0x80)
				more = 0;
		if (more)
		{
			c &= 0x3F >> more;
			for (i = 1; i <= more; i++)
				c = (c << 6) | (p[i] & 0x3F);
		}
		p += more + 1;
		if (c >= 0x10000)
		{
			if (out)
			{
				out[n] = (SQLWCHAR)(0xD800 + ((c - 0x10000) >> 10));
				out[n + 1] = (SQLWCHAR)(0xDC00 + ((c - 0x10000) & 0x3FF));
			}
			n += 2;
		}
		else
		{
			if (out)
				out[n] = (SQLWCHAR)c;
			n++;
		}
	}
	return n;
}

/* A value as UTF-16 text (SQL_C_WCHAR), in parts: each call returns what is left from where the last one stopped (01004
   while there is more). */
SQLRETURN SQL_API SQLGetData(SQLHSTMT h, SQLUSMALLINT col, SQLSMALLINT ctype, SQLPOINTER buf, SQLLEN len, SQLLEN *ind)
{
	Stmt *s = h;
	const char *value;
	SQLWCHAR *text;
	size_t total, left, n;
	BEGIN(h);
	if (!s->cells || s->row < 0 || s->row >= s->nrows)
		return error(h, "24000", "Invalid cursor state", NULL);
	if (col < 1 || col > s->ncols)
		return error(h, "07009", "Invalid descriptor index", NULL);
	if (ctype != SQL_C_WCHAR)
		return error(h, "07006", "Restricted data type attribute violation", NULL);
	if (col != s->getcol)
	{
		s->getcol = col;
		s->getoff = 0;
	}
	else if (s->getoff == (size_t)-1)
		return SQL_NO_DATA;
	value = s->cells[(size_t)s->row * s->ncols + col - 1];
	if (!value)
	{
		s->getoff = (size_t)-1;
		*ind = SQL_NULL_DATA;
		return SQL_SUCCESS;
	}
	total = to_utf16((const unsigned char *)value, NULL) * sizeof(SQLWCHAR);
	text = malloc(total + sizeof(SQLWCHAR));
	to_utf16((const unsigned char *)value, text);
	left = total - s->getoff;
	*ind = (SQLLEN)left;
	n = len > (SQLLEN)sizeof(SQLWCHAR) ? (size_t)len - sizeof(SQLWCHAR) : 0;
	n -= n % sizeof(SQLWCHAR);
	if (n > left)
		n = left;
	if (len > 0)
	{
		memcpy(buf, (char *)text + s->getoff, n);
		memset((char *)buf + n, 0, sizeof(SQLWCHAR));
	}
	free(text);
	if (n < left)
	{
		s->getoff += n;
		error(h, "01004", "String data, right truncated", NULL);
		return SQL_SUCCESS_WITH_INFO;
	}
	s->getoff = (size_t)-1;
	return SQL_SUCCESS;
}

/* diagnostics: the one record the last call left */

static Diag *diag(SQLSMALLINT type, SQLHANDLE h, SQLSMALLINT rec)
{
	Diag *d = h;
	return d && d->set && rec == 1 ? d : NULL;
}

SQLRETURN SQL_API SQLGetDiagRec(SQLSMALLINT type, SQLHANDLE h, SQLSMALLINT rec, SQLCHAR *state, SQLINTEGER *native,
	SQLCHAR *msg, SQLSMALLINT len, SQLSMALLINT *outlen)
{
	Diag *d = diag(type, h, rec);
	if (!d)
		return SQL_NO_DATA;
	if (state)
		strcpy((char *)state, d->state);
	if (native)
		*native = 0;
	return put_str(NULL, d->msg, msg, len, outlen);
}

/* the driver manager takes diagnostics through SQLGetDiagRec only when this is there too */
SQLRETURN SQL_API SQLGetDiagField(SQLSMALLINT type, SQLHANDLE h, SQLSMALLINT rec, SQLSMALLINT field, SQLPOINTER value,
	SQLSMALLINT len, SQLSMALLINT *outlen)
{
	Diag *d = h;
	if (field == SQL_DIAG_NUMBER)
	{
		*(SQLINTEGER *)value = d && d->set ? 1 : 0;
		return SQL_SUCCESS;
	}
	if (!(d = diag(type, h, rec)))
		return SQL_NO_DATA;
	if (field == SQL_DIAG_SQLSTATE)
		return put_str(NULL, d->state, value, len, outlen);
	if (field == SQL_DIAG_MESSAGE_TEXT)
		return put_str(NULL, d->msg, value, len, outlen);
	if (field == SQL_DIAG_NATIVE)
		*(SQLINTEGER *)value = 0;
	return SQL_SUCCESS;
}
