/*
 * Names the editor's modes; each member's value equals the number in its trailing comment.
 */
using System.Windows.Forms;

namespace Common
{
    public enum EditMode
    {
        MC6809,//0
        OS9,//1
        I8080,//2
        Z80,//3
        KC,//4
        CC,//5
        YC,//6
        Text,//7
    }
}
