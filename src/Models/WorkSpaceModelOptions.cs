/*
 * Carries a single instance identifier, with no logic.
 */
using System;

namespace Scales.Models
{
    public class WorkSpaceModelOptions
    {
        public Guid InstanceId { get; set; }
    }
}
