// UIWaitingRoom.cs has "using ttUIKit;" but uses no type from it (every name it uses also resolves
// in the global namespace). A namespace declared in this compilation is importable even with no
// types in it, so an empty declaration is all the using directive needs.
namespace ttUIKit
{
}
