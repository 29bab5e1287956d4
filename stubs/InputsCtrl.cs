// Stand-in for System.InputsCtrl, an outside input library that b4p.cs imports and does not use:
// only its namespace.
namespace System.InputsCtrl
{
}
