using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Microsoft.VisualBasic.FileIO;
using System.Windows.Forms;

namespace SYMERIX.ClassStructure
{
    public class Class1
    {
        public Class1()
        {
        }
    }
}
