/*
 * Stand-in for the C entry points of the recorder's video control (EvdelixSonyNSRVideo.ocx), which
 * cannot be had here. The server driver calls them through DllImport: InitializeServer, Connect
 * (remembers the port for the address) and CallPreset (sends camera and preset to the recorder
 * stand-in over HTTP). Built into a file named EvdelixSonyNSRVideo.ocx beside the assemblies.
 */
#include <netdb.h>
#include <stdio.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

#define MAX_SERVERS 64

static struct
{
	char address[256];
	int port;
} servers[MAX_SERVERS];
static int server_count;

int InitializeServer(void)
{
	return 1;
}

static int find_server(const char *address)
{
	int i;
	for (i = 0; i < server_count; i++)
	{
		if (strcmp(servers[i].address, address) == 0)
		{
			return i;
		}
	}
	return -1;
}

/* Remembers the port for the address; returns the server's number (from 1), or -1 when full. */
int Connect(const char *address, int port, const char *username, const char *password)
{
	int i = find_server(address);
	(void)username;
	(void)password;
	if (i < 0)
	{
		if (server_count == MAX_SERVERS)
		{
			return -1;
		}
		i = server_count++;
		snprintf(servers[i].address, sizeof servers[i].address, "%s", address);
	}
	servers[i].port = port;
	return i + 1;
}

/* Asks the recorder at the connected address to move camera cameraId to preset parm. */
int CallPreset(const char *server, int cameraId, int parm)
{
	char port[16], request[512], reply[64] = "";
	struct addrinfo hints, *found;
	int i = find_server(server), s, ok = 0;
	ssize_t n;

	if (i < 0)
	{
		return 0;
	}
	memset(&hints, 0, sizeof hints);
	hints.ai_family = AF_UNSPEC;
	hints.ai_socktype = SOCK_STREAM;
	snprintf(port, sizeof port, "%d", servers[i].port);
	if (getaddrinfo(server, port, &hints, &found) != 0)
	{
		return 0;
	}
	s = socket(found->ai_family, found->ai_socktype, found->ai_protocol);
	if (s >= 0 && connect(s, found->ai_addr, found->ai_addrlen) == 0)
	{
		snprintf(request, sizeof request, "GET /preset?camera=%d&preset=%d HTTP/1.0\r\nHost: %s\r\n\r\n", cameraId, parm, server);
		if (send(s, request, strlen(request), 0) == (ssize_t)strlen(request))
		{
			n = recv(s, reply, sizeof reply - 1, MSG_WAITALL);
			reply[n > 0 ? n : 0] = '\0';
			ok = strncmp(reply, "HTTP/1.1 200", 12) == 0;
		}
	}
	if (s >= 0)
	{
		close(s);
	}
	freeaddrinfo(found);
	return ok;
}
