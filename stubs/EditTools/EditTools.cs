using System;
namespace EditTools
{
    public class EditTools
    {
    }
}
