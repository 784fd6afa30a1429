/*
 * Declares an empty serializable class in Bll that has no members or behavior.
 */
using System;

namespace Bll
{
    [Serializable]
    public class UploadImageWebServices
    {
    }
    
}
