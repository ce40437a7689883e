namespace Obvebex.Common.Core.Properties {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Obvebex.Common.Core.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string STR_About_to_delete_elements_in_domain {
            get {
                return ResourceManager.GetString("STR_About_to_delete_elements_in_domain", resourceCulture);
            }
        }
        
        internal static string STR_About_to_delete_selected_elements {
            get {
                return ResourceManager.GetString("STR_About_to_delete_selected_elements", resourceCulture);
            }
        }
        
        internal static string STR_Add_to_Domain {
            get {
                return ResourceManager.GetString("STR_Add_to_Domain", resourceCulture);
            }
        }
        
        internal static string STR_An_output_relate_ID_must_start_with_an {
            get {
                return ResourceManager.GetString("STR_An_output_relate_ID_must_start_with_an", resourceCulture);
            }
        }
        
        internal static string STR_applicable_pipe_found {
            get {
                return ResourceManager.GetString("STR_applicable_pipe_found", resourceCulture);
            }
        }
        
        internal static string STR_based_on_search_distance {
            get {
                return ResourceManager.GetString("STR_based_on_search_distance", resourceCulture);
            }
        }
        
        internal static string STR_canceled {
            get {
                return ResourceManager.GetString("STR_canceled", resourceCulture);
            }
        }
        
        internal static string STR_Cannot_find_selection_tool {
            get {
                return ResourceManager.GetString("STR_Cannot_find_selection_tool", resourceCulture);
            }
        }
        
        internal static string STR_Check {
            get {
                return ResourceManager.GetString("STR_Check", resourceCulture);
            }
        }
        
        internal static string STR_Clean_Table {
            get {
                return ResourceManager.GetString("STR_Clean_Table", resourceCulture);
            }
        }
        
        internal static string STR_close_node_found {
            get {
                return ResourceManager.GetString("STR_close_node_found", resourceCulture);
            }
        }
        
        internal static string STR_Could_not_change_the_current_project {
            get {
                return ResourceManager.GetString("STR_Could_not_change_the_current_project", resourceCulture);
            }
        }
        
        internal static string STR_Could_not_clear_the_Device_Context {
            get {
                return ResourceManager.GetString("STR_Could_not_clear_the_Device_Context", resourceCulture);
            }
        }
        
        internal static string STR_Could_not_create_GDI_Brush {
            get {
                return ResourceManager.GetString("STR_Could_not_create_GDI_Brush", resourceCulture);
            }
        }
        
        internal static string STR_Could_not_create_required {
            get {
                return ResourceManager.GetString("STR_Could_not_create_required", resourceCulture);
            }
        }
        
        internal static string STR_Could_not_delete_GDI_Brush {
            get {
                return ResourceManager.GetString("STR_Could_not_delete_GDI_Brush", resourceCulture);
            }
        }
        
        internal static string STR_Could_not_expand_the_xy_extent_due_to_an {
            get {
                return ResourceManager.GetString("STR_Could_not_expand_the_xy_extent_due_to_an", resourceCulture);
            }
        }
        
        internal static string STR_Could_not_fill_Device_Context {
            get {
                return ResourceManager.GetString("STR_Could_not_fill_Device_Context", resourceCulture);
            }
        }
        
        internal static string STR_Could_not_find_deleted {
            get {
                return ResourceManager.GetString("STR_Could_not_find_deleted", resourceCulture);
            }
        }
        
        internal static string STR_Could_not_get_map_index_for_layer {
            get {
                return ResourceManager.GetString("STR_Could_not_get_map_index_for_layer", resourceCulture);
            }
        }
        
        internal static string STR_Could_not_initialize_the_project {
            get {
                return ResourceManager.GetString("STR_Could_not_initialize_the_project", resourceCulture);
            }
        }
        
        internal static string STR_Could_not_join_tables_in {
            get {
                return ResourceManager.GetString("STR_Could_not_join_tables_in", resourceCulture);
            }
        }
        
        internal static string STR_Could_not_recall {
            get {
                return ResourceManager.GetString("STR_Could_not_recall", resourceCulture);
            }
        }
        
        internal static string STR_Could_not_retrieve_Resolution_from {
            get {
                return ResourceManager.GetString("STR_Could_not_retrieve_Resolution_from", resourceCulture);
            }
        }
        
        internal static string STR_Could_not_update_vertices_for_pipe {
            get {
                return ResourceManager.GetString("STR_Could_not_update_vertices_for_pipe", resourceCulture);
            }
        }
        
        internal static string STR_crossing_pipes_found {
            get {
                return ResourceManager.GetString("STR_crossing_pipes_found", resourceCulture);
            }
        }
        
        internal static string STR_Current_project_spatial_reference {
            get {
                return ResourceManager.GetString("STR_Current_project_spatial_reference", resourceCulture);
            }
        }
        
        internal static string STR_direction {
            get {
                return ResourceManager.GetString("STR_direction", resourceCulture);
            }
        }
        
        internal static string STR_Duplicated_Hot_Link {
            get {
                return ResourceManager.GetString("STR_Duplicated_Hot_Link", resourceCulture);
            }
        }
        
        internal static string STR_Error_occured_while_saving_to_bitmap {
            get {
                return ResourceManager.GetString("STR_Error_occured_while_saving_to_bitmap", resourceCulture);
            }
        }
        
        internal static string STR_Fixing_crossing_pipes {
            get {
                return ResourceManager.GetString("STR_Fixing_crossing_pipes", resourceCulture);
            }
        }
        
        internal static string STR_Geometry_of {
            get {
                return ResourceManager.GetString("STR_Geometry_of", resourceCulture);
            }
        }
        
        internal static string STR_Group_Editing_Number {
            get {
                return ResourceManager.GetString("STR_Group_Editing_Number", resourceCulture);
            }
        }
        
        internal static string STR_has_been_recalled {
            get {
                return ResourceManager.GetString("STR_has_been_recalled", resourceCulture);
            }
        }
        
        internal static string STR_has_been_updated {
            get {
                return ResourceManager.GetString("STR_has_been_updated", resourceCulture);
            }
        }
        
        internal static string STR_ID_can_not_be_blank {
            get {
                return ResourceManager.GetString("STR_ID_can_not_be_blank", resourceCulture);
            }
        }
        
        internal static string STR_ID_should_have_or_less_than_255_characters {
            get {
                return ResourceManager.GetString("STR_ID_should_have_or_less_than_255_characters", resourceCulture);
            }
        }
        
        internal static string STR_ID_should_have_or_less_than_characters {
            get {
                return ResourceManager.GetString("STR_ID_should_have_or_less_than_characters", resourceCulture);
            }
        }
        
        internal static string STR_Import_spatial_reference {
            get {
                return ResourceManager.GetString("STR_Import_spatial_reference", resourceCulture);
            }
        }
        
        internal static string STR_Init_Project_DB {
            get {
                return ResourceManager.GetString("STR_Init_Project_DB", resourceCulture);
            }
        }
        
        internal static string STR_Initialize_Project {
            get {
                return ResourceManager.GetString("STR_Initialize_Project", resourceCulture);
            }
        }
        
        internal static string STR_Insert_node_to_selected_pipes {
            get {
                return ResourceManager.GetString("STR_Insert_node_to_selected_pipes", resourceCulture);
            }
        }
        
        internal static string STR_Invalid_field {
            get {
                return ResourceManager.GetString("STR_Invalid_field", resourceCulture);
            }
        }
        
        internal static string STR_Invalid_filter {
            get {
                return ResourceManager.GetString("STR_Invalid_filter", resourceCulture);
            }
        }
        
        internal static string STR_Invalid_output_relate_ID {
            get {
                return ResourceManager.GetString("STR_Invalid_output_relate_ID", resourceCulture);
            }
        }
        
        internal static string STR_invalid_searching_distance {
            get {
                return ResourceManager.GetString("STR_invalid_searching_distance", resourceCulture);
            }
        }
        
        internal static string STR_is_empty {
            get {
                return ResourceManager.GetString("STR_is_empty", resourceCulture);
            }
        }
        
        internal static string STR_is_existing {
            get {
                return ResourceManager.GetString("STR_is_existing", resourceCulture);
            }
        }
        
        internal static string STR_is_invalid {
            get {
                return ResourceManager.GetString("STR_is_invalid", resourceCulture);
            }
        }
        
        internal static string STR_is_not_correct {
            get {
                return ResourceManager.GetString("STR_is_not_correct", resourceCulture);
            }
        }
        
        internal static string STR_Join_Crossing_Conduits {
            get {
                return ResourceManager.GetString("STR_Join_Crossing_Conduits", resourceCulture);
            }
        }
        
        internal static string STR_Join_Crossing_Pipes {
            get {
                return ResourceManager.GetString("STR_Join_Crossing_Pipes", resourceCulture);
            }
        }
        
        internal static string STR_Join_Nodes_in_Close_Proximity {
            get {
                return ResourceManager.GetString("STR_Join_Nodes_in_Close_Proximity", resourceCulture);
            }
        }
        
        internal static string STR_Join_Pipe_Split_Candidates {
            get {
                return ResourceManager.GetString("STR_Join_Pipe_Split_Candidates", resourceCulture);
            }
        }
        
        internal static string STR_Load_Map {
            get {
                return ResourceManager.GetString("STR_Load_Map", resourceCulture);
            }
        }
        
        internal static string STR_Load_Maps {
            get {
                return ResourceManager.GetString("STR_Load_Maps", resourceCulture);
            }
        }
        
        internal static string STR_Locate_Crossing_Pipes {
            get {
                return ResourceManager.GetString("STR_Locate_Crossing_Pipes", resourceCulture);
            }
        }
        
        internal static string STR_Locate_Disconnected_Network {
            get {
                return ResourceManager.GetString("STR_Locate_Disconnected_Network", resourceCulture);
            }
        }
        
        internal static string STR_Locate_File_or_Program {
            get {
                return ResourceManager.GetString("STR_Locate_File_or_Program", resourceCulture);
            }
        }
        
        internal static string STR_Locate_Nodes_in_Close_Proximity {
            get {
                return ResourceManager.GetString("STR_Locate_Nodes_in_Close_Proximity", resourceCulture);
            }
        }
        
        internal static string STR_Locate_Pipe_Split_Candidates {
            get {
                return ResourceManager.GetString("STR_Locate_Pipe_Split_Candidates", resourceCulture);
            }
        }
        
        internal static string STR_Locate_Pipe_Split_Candidates1 {
            get {
                return ResourceManager.GetString("STR_Locate_Pipe_Split_Candidates1", resourceCulture);
            }
        }
        
        internal static string STR_Locating_crossing_pipes {
            get {
                return ResourceManager.GetString("STR_Locating_crossing_pipes", resourceCulture);
            }
        }
        
        internal static string STR_Make_sure_the_database_path_is_correct {
            get {
                return ResourceManager.GetString("STR_Make_sure_the_database_path_is_correct", resourceCulture);
            }
        }
        
        internal static string STR_Make_sure_there_is_enough_memory_and {
            get {
                return ResourceManager.GetString("STR_Make_sure_there_is_enough_memory_and", resourceCulture);
            }
        }
        
        internal static string STR_Merge_Node_select_the_destination {
            get {
                return ResourceManager.GetString("STR_Merge_Node_select_the_destination", resourceCulture);
            }
        }
        
        internal static string STR_Merge_Node_select_the_node_to_be {
            get {
                return ResourceManager.GetString("STR_Merge_Node_select_the_node_to_be", resourceCulture);
            }
        }
        
        internal static string STR_no_crossing_pipe_found {
            get {
                return ResourceManager.GetString("STR_no_crossing_pipe_found", resourceCulture);
            }
        }
        
        internal static string STR_No_spatial_infomation_defined_in {
            get {
                return ResourceManager.GetString("STR_No_spatial_infomation_defined_in", resourceCulture);
            }
        }
        
        internal static string STR_node {
            get {
                return ResourceManager.GetString("STR_node", resourceCulture);
            }
        }
        
        internal static string STR_node_inserted {
            get {
                return ResourceManager.GetString("STR_node_inserted", resourceCulture);
            }
        }
        
        internal static string STR_Output_relate_ID_should_have_or_less {
            get {
                return ResourceManager.GetString("STR_Output_relate_ID_should_have_or_less", resourceCulture);
            }
        }
        
        internal static string STR_Please_select_desired_pipe {
            get {
                return ResourceManager.GetString("STR_Please_select_desired_pipe", resourceCulture);
            }
        }
        
        internal static string STR_Please_select_end_point {
            get {
                return ResourceManager.GetString("STR_Please_select_end_point", resourceCulture);
            }
        }
        
        internal static string STR_Please_select_start_point {
            get {
                return ResourceManager.GetString("STR_Please_select_start_point", resourceCulture);
            }
        }
        
        internal static string STR_Please_specify_the_distance_by {
            get {
                return ResourceManager.GetString("STR_Please_specify_the_distance_by", resourceCulture);
            }
        }
        
        internal static string STR_Problem_loading_Pattern_Dialog_Box {
            get {
                return ResourceManager.GetString("STR_Problem_loading_Pattern_Dialog_Box", resourceCulture);
            }
        }
        
        internal static string STR_Project_initialization_failed {
            get {
                return ResourceManager.GetString("STR_Project_initialization_failed", resourceCulture);
            }
        }
        
        internal static string STR_Read_EPANET_file {
            get {
                return ResourceManager.GetString("STR_Read_EPANET_file", resourceCulture);
            }
        }
        
        internal static string STR_Search_Features {
            get {
                return ResourceManager.GetString("STR_Search_Features", resourceCulture);
            }
        }
        
        internal static string STR_Searching_disconnected_nodes {
            get {
                return ResourceManager.GetString("STR_Searching_disconnected_nodes", resourceCulture);
            }
        }
        
        internal static string STR_Searching_nodes_in_close_proximity {
            get {
                return ResourceManager.GetString("STR_Searching_nodes_in_close_proximity", resourceCulture);
            }
        }
        
        internal static string STR_Select_Dataset {
            get {
                return ResourceManager.GetString("STR_Select_Dataset", resourceCulture);
            }
        }
        
        internal static string STR_Select_Dataset_or_Layer {
            get {
                return ResourceManager.GetString("STR_Select_Dataset_or_Layer", resourceCulture);
            }
        }
        
        internal static string STR_Select_desired_starting_node {
            get {
                return ResourceManager.GetString("STR_Select_desired_starting_node", resourceCulture);
            }
        }
        
        internal static string STR_Select_the_desired_elements_to_delete {
            get {
                return ResourceManager.GetString("STR_Select_the_desired_elements_to_delete", resourceCulture);
            }
        }
        
        internal static string STR_Select_the_desired_pipes {
            get {
                return ResourceManager.GetString("STR_Select_the_desired_pipes", resourceCulture);
            }
        }
        
        internal static string STR_selected {
            get {
                return ResourceManager.GetString("STR_selected", resourceCulture);
            }
        }
        
        internal static string STR_Show_Connected_Links_pick_the_desired {
            get {
                return ResourceManager.GetString("STR_Show_Connected_Links_pick_the_desired", resourceCulture);
            }
        }
        
        internal static string STR_Spatial_Join {
            get {
                return ResourceManager.GetString("STR_Spatial_Join", resourceCulture);
            }
        }
        
        internal static string STR_Spatial_reference_you_want_to_merge {
            get {
                return ResourceManager.GetString("STR_Spatial_reference_you_want_to_merge", resourceCulture);
            }
        }
        
        internal static string STR_Specify_an_Existing {
            get {
                return ResourceManager.GetString("STR_Specify_an_Existing", resourceCulture);
            }
        }
        
        internal static string STR_The_current_project_domain_is_beyond {
            get {
                return ResourceManager.GetString("STR_The_current_project_domain_is_beyond", resourceCulture);
            }
        }
        
        internal static string STR_The_following_links_connects_to_Node {
            get {
                return ResourceManager.GetString("STR_The_following_links_connects_to_Node", resourceCulture);
            }
        }
        
        internal static string STR_The_graphic_direction_of {
            get {
                return ResourceManager.GetString("STR_The_graphic_direction_of", resourceCulture);
            }
        }
        
        internal static string STR_The_graphic_directions_of_all_pipes {
            get {
                return ResourceManager.GetString("STR_The_graphic_directions_of_all_pipes", resourceCulture);
            }
        }
        
        internal static string STR_The_spatial_reference_you_specified {
            get {
                return ResourceManager.GetString("STR_The_spatial_reference_you_specified", resourceCulture);
            }
        }
        
        internal static string STR_The_specified_field_does_not_exist_in {
            get {
                return ResourceManager.GetString("STR_The_specified_field_does_not_exist_in", resourceCulture);
            }
        }
        
        internal static string STR_there_is_no_applicable_pipe_found {
            get {
                return ResourceManager.GetString("STR_there_is_no_applicable_pipe_found", resourceCulture);
            }
        }
        
        internal static string STR_there_is_no_proximity_node_found {
            get {
                return ResourceManager.GetString("STR_there_is_no_proximity_node_found", resourceCulture);
            }
        }
        
        internal static string STR_Unable_to_create_shapefile {
            get {
                return ResourceManager.GetString("STR_Unable_to_create_shapefile", resourceCulture);
            }
        }
        
        internal static string STR_Unable_to_insert_element_Make_sure_the {
            get {
                return ResourceManager.GetString("STR_Unable_to_insert_element_Make_sure_the", resourceCulture);
            }
        }
        
        internal static string STR_Unable_to_switching_Feature_Class {
            get {
                return ResourceManager.GetString("STR_Unable_to_switching_Feature_Class", resourceCulture);
            }
        }
        
        internal static string STR_Unable_to_switching_Feature_Class1 {
            get {
                return ResourceManager.GetString("STR_Unable_to_switching_Feature_Class1", resourceCulture);
            }
        }
        
        internal static string STR_Update_Pipes_Select_the_desired_pipes {
            get {
                return ResourceManager.GetString("STR_Update_Pipes_Select_the_desired_pipes", resourceCulture);
            }
        }
        
        internal static string STR_Update_Spatial_Index {
            get {
                return ResourceManager.GetString("STR_Update_Spatial_Index", resourceCulture);
            }
        }
        
        internal static string STR_Updating_link_geometry_data_from_map {
            get {
                return ResourceManager.GetString("STR_Updating_link_geometry_data_from_map", resourceCulture);
            }
        }
        
        internal static string STR_Verify_Direction {
            get {
                return ResourceManager.GetString("STR_Verify_Direction", resourceCulture);
            }
        }
    }
}
