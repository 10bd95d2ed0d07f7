namespace Microsoft.Office.Interop.Excel {
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [ComImport()]
    [Guid("0002084D-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier()]
    public interface Font {
        
        [DispId(96)]
        object Bold {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(96)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(96)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }
        
        [DispId(99)]
        object Color {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(99)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(99)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }
    }
    
    [ComImport()]
    [Guid("000208DA-0000-0000-C000-000000000046")]
    [TypeIdentifier()]
    public interface _Workbook {
        [DispId(307)]
        object ActiveSheet {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(307)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(277)]
        [LCIDConversion(3)]
        void Close([In] [Optional()] [MarshalAs(UnmanagedType.Struct)] object SaveChanges, [In] [Optional()] [MarshalAs(UnmanagedType.Struct)] object Filename, [In] [Optional()] [MarshalAs(UnmanagedType.Struct)] object RouteWorkbook);

        [DispId(494)]
        Sheets Worksheets {
            
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(494)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1925)]
        [LCIDConversion(12)]
        void SaveAs([In] [Optional()] [MarshalAs(UnmanagedType.Struct)] object Filename, [In] [Optional()] [MarshalAs(UnmanagedType.Struct)] object FileFormat, [In] [Optional()] [MarshalAs(UnmanagedType.Struct)] object Password, [In] [Optional()] [MarshalAs(UnmanagedType.Struct)] object WriteResPassword, [In] [Optional()] [MarshalAs(UnmanagedType.Struct)] object ReadOnlyRecommended, [In] [Optional()] [MarshalAs(UnmanagedType.Struct)] object CreateBackup, [In] [Optional()] [DefaultParameterValue(XlSaveAsAccessMode.xlNoChange)] XlSaveAsAccessMode AccessMode, [In] [Optional()] [MarshalAs(UnmanagedType.Struct)] object ConflictResolution, [In] [Optional()] [MarshalAs(UnmanagedType.Struct)] object AddToMru, [In] [Optional()] [MarshalAs(UnmanagedType.Struct)] object TextCodepage, [In] [Optional()] [MarshalAs(UnmanagedType.Struct)] object TextVisualLayout, [In] [Optional()] [MarshalAs(UnmanagedType.Struct)] object Local);
    }
    
    [TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.XlSaveAsAccessMode")]
    public enum XlSaveAsAccessMode : int {
        
        xlExclusive = 3,
        
        xlNoChange = 1,
        
        xlShared = 2,
    }
    
    [ComImport()]
    [Guid("000208D8-0000-0000-C000-000000000046")]
    [TypeIdentifier()]
    public interface _Worksheet {
        [DispId(110)]
        string Name {
            
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(110)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;

            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(110)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(238)]
        Range Cells {
            
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(238)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [IndexerName("Range")]
        [DispId(197)]
        Range this[[In()] [MarshalAs(UnmanagedType.Struct)] object Cell1, [In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object Cell2] {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(197)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
    
    [ComImport()]
    [Guid("00020846-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier()]
    public interface Range : System.Collections.IEnumerable {

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(237)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object AutoFit();

        [IndexerName("_Default")]
        [DispId(0)]
        object this[[In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object RowIndex, [In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object ColumnIndex] {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;

            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(0)]
            [param: In()]
            [param: Optional()]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }
        
        [DispId(246)]
        Range EntireColumn {
            
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(246)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(146)]
        Font Font {
            
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(146)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(129)]
        Interior Interior {
            
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(129)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
    
    [ComImport()]
    [Guid("000208D7-0000-0000-C000-000000000046")]
    [DefaultMember("_Default")]
    [TypeIdentifier()]
    public interface Sheets : System.Collections.IEnumerable {

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(181)]
        [LCIDConversion(4)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Add([In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object Before, [In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object After, [In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object Count, [In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object Type);
    }
    
    [ComImport()]
    [Guid("000208DB-0000-0000-C000-000000000046")]
    [TypeIdentifier()]
    [DefaultMember("_Default")]
    public interface Workbooks : System.Collections.IEnumerable {

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(181)]
        [LCIDConversion(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Workbook Add([In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object Template);
    }
    
    [ComImport()]
    [Guid("00020870-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier()]
    public interface Interior {
        
        [DispId(99)]
        object Color {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(99)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(99)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }
    }
}
