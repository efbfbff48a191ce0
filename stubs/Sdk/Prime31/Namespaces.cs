// Stand-in for the Prime31 REST kit namespace, imported by the scripts and not otherwise used.
namespace P31RestKit
{
}
