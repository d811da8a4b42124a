// The simple name Address means the BACnet address wherever TeldeTor.Ipc is imported beside TeldeTor.Types.
global using Address = TeldeTor.Types.Address;
