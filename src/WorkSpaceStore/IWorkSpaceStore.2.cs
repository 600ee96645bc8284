using Scales.DataBase;
using Scales.Models;

namespace Scales.WorkSpaceStore
{
}
