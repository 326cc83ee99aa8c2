/*
 * Declares the COM interface that FPCom implements, fixing its GUID and a dispatch id for each of
 * six int-returning conversions between an mdb file and XML.
 */
using System.Runtime.InteropServices;
namespace EvlaLor
{
    [GuidAttribute("9EA84F8E-9DEF-49ac-95B0-C615DD6C9205")]
    public interface FPComInterface
    {
        [DispId(1)]
        int zb_xml2mdb(string mdb, string xml);
        [DispId(2)]
        int tb_xml2mdb(string mdb, string xml);
        [DispId(3)]
        int zb_mdb2xml(string mdb, string outxml);
        [DispId(4)]
        int tb_mdb2xml(string mdb, string outxml);
        [DispId(5)]
        int zb_mdb2xml_1(string mdb, string outxml);
        [DispId(6)]
        int tb_mdb2xml_1(string mdb, string outxml);
        
    }
}
