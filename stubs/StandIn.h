/* Shared by the C stand-ins of the native DLLs under stubs/: how an entry point is exported, undecorated, on
   Windows (x64 DLL) and on Linux (a shared object named as the DllImport names it). */
#ifndef STANDIN_H
#define STANDIN_H
#ifdef _WIN32
#define EXPORT __declspec(dllexport)
#else
#define EXPORT __attribute__((visibility("default")))
#endif
#endif
