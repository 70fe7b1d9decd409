/*
 * A stand-in for the Windows host's user32 ShowWindow and wininet InternetGetConnectedState,
 * for running under Mono on Linux. The assemblies' .config files map user32.dll and wininet.dll
 * here with <dllmap>.
 *
 * ShowWindow shows or hides a Windows Forms window through the Mono runtime that is already
 * loaded in the process: Control.FromHandle(hWnd).Visible = ... (plain X11 calls leave a Mono
 * form's Visible unchanged).
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <ifaddrs.h>
#include <net/if.h>
#include <stdint.h>
#include <stddef.h>

#define SW_HIDE						0
#define INTERNET_CONNECTION_LAN		2

/* The few Mono embedding functions used, declared with plain pointers. */
typedef void *(*image_loaded_fn)(const char *name);
typedef void *(*class_from_name_fn)(void *image, const char *name_space, const char *name);
typedef void *(*method_from_name_fn)(void *klass, const char *name, int param_count);
typedef void *(*runtime_invoke_fn)(void *method, void *obj, void **params, void **exc);
typedef void *(*domain_get_fn)(void);
typedef void *(*thread_attach_fn)(void *domain);
typedef void *(*object_unbox_fn)(void *obj);

/* Looks up a Mono runtime function in the running process. */
static void *mono_function(const char *name)
{
	return dlsym(RTLD_DEFAULT, name);
}

/*
 * Sets the visibility of the control owning hWnd: SW_HIDE hides it, every other command shows
 * it. Returns nonzero if the window was visible before the call, as user32's ShowWindow does.
 */
int ShowWindow(intptr_t hWnd, int nCmdShow)
{
	image_loaded_fn image_loaded = (image_loaded_fn)mono_function("mono_image_loaded");
	class_from_name_fn class_from_name = (class_from_name_fn)mono_function("mono_class_from_name");
	method_from_name_fn method_from_name = (method_from_name_fn)mono_function("mono_class_get_method_from_name");
	runtime_invoke_fn runtime_invoke = (runtime_invoke_fn)mono_function("mono_runtime_invoke");
	domain_get_fn domain_get = (domain_get_fn)mono_function("mono_domain_get");
	domain_get_fn root_domain = (domain_get_fn)mono_function("mono_get_root_domain");
	thread_attach_fn thread_attach = (thread_attach_fn)mono_function("mono_thread_attach");
	object_unbox_fn object_unbox = (object_unbox_fn)mono_function("mono_object_unbox");
	void *image, *control_class, *control, *exc = NULL;
	void *params[1];
	uint8_t visible;
	int was_visible;

	if (!image_loaded || !class_from_name || !method_from_name || !runtime_invoke
		|| !domain_get || !root_domain || !thread_attach || !object_unbox)
		return 0;

	/* A thread the runtime does not know yet joins it before calling managed code. */
	if (!domain_get())
		thread_attach(root_domain());

	image = image_loaded("System.Windows.Forms");
	if (!image)
		return 0;
	control_class = class_from_name(image, "System.Windows.Forms", "Control");
	if (!control_class)
		return 0;

	params[0] = &hWnd;
	control = runtime_invoke(method_from_name(control_class, "FromHandle", 1), NULL, params, &exc);
	if (exc || !control)
		return 0;

	was_visible = *(uint8_t *)object_unbox(runtime_invoke(method_from_name(control_class, "get_Visible", 0), control, NULL, &exc));
	if (exc)
		return 0;

	visible = nCmdShow != SW_HIDE;
	params[0] = &visible;
	runtime_invoke(method_from_name(control_class, "set_Visible", 1), control, params, &exc);

	return was_visible;
}

/*
 * Reports a LAN connection when a network interface other than loopback is up and running
 * with an address; otherwise no connection.
 */
int InternetGetConnectedState(uint32_t *lpdwFlags, uint32_t dwReserved)
{
	struct ifaddrs *interfaces, *i;
	int connected = 0;

	if (getifaddrs(&interfaces) == 0)
	{
		for (i = interfaces; i != NULL; i = i->ifa_next)
		{
			if (i->ifa_addr != NULL && (i->ifa_flags & IFF_UP) && (i->ifa_flags & IFF_RUNNING)
				&& !(i->ifa_flags & IFF_LOOPBACK))
				connected = 1;
		}
		freeifaddrs(interfaces);
	}

	if (lpdwFlags != NULL)
		*lpdwFlags = connected ? INTERNET_CONNECTION_LAN : 0;
	return connected;
}
